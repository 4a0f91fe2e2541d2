/**
 * 伤害结算信息（算出来的伤害）
 **/
using UnityEngine;

/// <summary>
/// 伤害结算信息（算出来的伤害）
/// </summary>
public class DamageInfo
{
    /// <summary>
    /// 武器信息（发射伤害的武器）
    /// </summary>
    public WeaponArmPlayer Weapon { get; set; }
    /// <summary>
    /// 总的攻击力（算出来的：武器攻击力+人物攻击力）
    /// </summary>
    public int TotalAttack { get; set; }
    /// <summary>
    /// 实际的伤害（根据位置，防御，穿透，属性克制，随机性算出来的伤害）
    /// </summary>
    public int RealDamage { get; set; }
    /// <summary>
    /// 伤害类型
    /// </summary>
    public DamageTypes DamageType { get; set; }
    /// <summary>
    /// 受到伤害的目标
    /// </summary>
    public GameObject GoVictim { get; set; }
    /// <summary>
    /// 受到伤害的部位（射击、斩击中的碰撞点）
    /// </summary>
    public Vector3 HitPoint { get; set; }
    /// <summary>
    /// 受到伤害时创建的预设
    /// </summary>
    public GameObject GoHitPrefab { get; set; }
    /// <summary>
    /// 受到伤害的方向（斩击中的碰撞方向，用于爆炸掉落）
    /// </summary>
    public Vector3 HitDirection { get; set; }
    /// <summary>
    /// Body damage unless the caller sets another type.
    /// </summary>
    public DamageInfo()
    {
        //默认的伤害类型是身体伤害
        DamageType = DamageTypes.DamageBody;
    }
    /// <summary>
    /// 是否触发子弹时间（全局复制）
    /// </summary>
    public bool IsBulletTimeKill { get; set; }
    /// <summary>
    /// 是否是一连杀（复制即为是，给刺客增益使用，判断攻击者属性）
    /// </summary>
    public bool IsComboKill { get; set; }
    /// <summary>
    /// 一连杀计数（复制什么都不是，给刺客增益使用，判断攻击者属性）
    /// </summary>
    public int ComboKillCount { get; set; }
    /// <summary>
    /// 是否是达到子弹时间效果（全局复制使用，只限于射击武器，且非机甲）
    /// </summary>
    /// <returns></returns>
    public bool IsTriggerBulletTime()
    {
        // Every failing check returns false, so all of them must pass to return true.
        if (Weapon == null)
        {
            return false;
        }

        // Only a value of exactly 1 allows bullet time; any other value rejects it.
        if (Weapon.WeaponData.EquipP12Warhead != 1)
        {
            return false;
        }
        if (!Weapon.WeaponData.IsBulletShot())
        {
            return false;
        }
        // Each link of the owner chain is checked before the role lookup below dereferences it.
        if (Weapon.WeaponController == null || 
            Weapon.WeaponController.WeaponOwner == null ||
            Weapon.WeaponController.WeaponOwner.SkinData == null)
        {
            return false;
        }
        // Shots from non-player roles never trigger bullet time.
        if (!RoleData.IsPlayer(Weapon.WeaponController.WeaponOwner.SkinData.RoleType))
        {
            return false;
        }

        return true;
    }
}
