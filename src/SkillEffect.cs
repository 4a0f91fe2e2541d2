/*
 * Holds a skill's attack and hurt modifiers as percentages, where 100 means no change.
 * Apply(MercSkillData) sets them from the skill's effect ID. The two-argument Apply multiplies
 * another effect into this one when the other effect's target type matches.
 */
using UnityEngine;

/// <summary>
/// 技能效果
/// </summary>
public class SkillEffect
{
    /// <summary>
    /// 技能数据
    /// </summary>
    public MercSkillData SkillData
    {
        get;
        set;
    }

    /// <summary>
    /// 攻击力影响百分比
    /// </summary>
    public float AttkPercent
    {
        get;
        set;
    }
    /// <summary>
    /// 受击力影响百分比
    /// </summary>
    public float HurtPercent
    {
        get;
        set;
    }

    /// <summary>
    /// 重置效果
    /// </summary>
    public void ResetEffect()
    {
        // 100 is the neutral value, so an effect ID with no case leaves both modifiers unchanged.
        AttkPercent = 100.0f;
        HurtPercent = 100.0f;
    }

    /// <summary>
    /// 执行效果统一接口
    /// </summary>
    public void Apply(MercSkillData.SkillTargetType target, SkillEffect otherSkillEffect)
    {
        // The other effect must already have SkillData set by Apply(MercSkillData), because its
        // Target is read here.
        MercSkillData.SkillTargetType otherTarget = otherSkillEffect.SkillData.Target;
        // All accepts every effect. FriendShip accepts FriendShip, Merc and Player effects. Merc
        // and Player each accept their own type plus FriendShip. Enemy accepts only Enemy.
        switch (target)
        {
            case MercSkillData.SkillTargetType.All:
                Apply(otherSkillEffect);
                break;
            case MercSkillData.SkillTargetType.Enemy:
                if (otherTarget == MercSkillData.SkillTargetType.Enemy)
                {
                    Apply(otherSkillEffect);
                }
                break;
            case MercSkillData.SkillTargetType.Merc:
                if (otherTarget == MercSkillData.SkillTargetType.FriendShip || otherTarget == MercSkillData.SkillTargetType.Merc)
                {
                    Apply(otherSkillEffect);
                }
                break;
            case MercSkillData.SkillTargetType.Player:
                if (otherTarget == MercSkillData.SkillTargetType.FriendShip || otherTarget == MercSkillData.SkillTargetType.Player)
                {
                    Apply(otherSkillEffect);
                }
                break;
            case MercSkillData.SkillTargetType.FriendShip:
                if (otherTarget == MercSkillData.SkillTargetType.FriendShip || 
                    otherTarget == MercSkillData.SkillTargetType.Merc || otherTarget == MercSkillData.SkillTargetType.Player)
                {
                    Apply(otherSkillEffect);
                }
                break;
        }
    }

    private void Apply(SkillEffect otherSkillEffect)
    {
        // Percentages combine by multiplication, so 120 combined with 80 gives 120 * 80 / 100 =
        // 96.
        AttkPercent = AttkPercent * otherSkillEffect.AttkPercent / 100.0f;
        HurtPercent = HurtPercent * otherSkillEffect.HurtPercent / 100.0f;
    }

    public void Apply(MercSkillData skillData)
    {
        SkillData = skillData;
        //拷贝数据
        ResetEffect();
        switch (SkillData.EffectID)
        {
            // Attack percent is replaced outright by EffectParam1, so 150 means 150 percent.
            case 1://增幅伤害
                AttkPercent = SkillData.EffectParam1;
                break;
            case 2://受击减伤
                // Subtracts from 100 and clamps at 0, so a parameter of 30 gives 70 and a
                // parameter of 130 gives 0.
                HurtPercent = HurtPercent - SkillData.EffectParam1;
                if (HurtPercent < 0)
                {
                    HurtPercent = 0.0f;
                }
                break;
            case 3:
                // Same as case 1 but read from EffectParam3.
                AttkPercent = SkillData.EffectParam3;
                break;
        }    
    }
}
