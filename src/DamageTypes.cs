/// <summary>
/// 伤害类型 / Kind of hit a DamageInfo carries; Identity means none.
/// </summary>
public enum DamageTypes
{
    Identity,
    DamageBody,     // 身体
    DamageHead,     // 爆头
    DamageCritical, // 暴击
    DamageExplode,  // 爆炸
    DamageSkillAtk, // 技能攻击
}
