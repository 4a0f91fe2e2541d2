/*
 * Computes a mercenary's combined stats from its archive. Refresh first rebuilds TotalEquipData
 * from five fixed equipment categories at the levels stored in ArchiveData. It then derives power,
 * HP, attack and defence from the mercenary's level data plus those equipment bonuses. Each update
 * step reads TotalEquipData, so each depends on UpdateEquips having run earlier in the same
 * Refresh.
 */
using UnityEngine;

public class TotalDataMerc
{

    public float P0Power = 0f;        //力量
    public float P1Attack = 0f;        //攻击力  后端叫做伤害
    public float P2Critical = 0f;        //暴击率
    public float P3Rate = 0f;        //攻击速率
    public int P4Mag = 0;        //弹匣容量
    public float P5Reload = 0f;        //装填速率
    public float P6Acc = 0f;        //精度
    public float P7AccDrop = 0f;        //射击精度下降
    public float P8AccRecover = 0f;        //射击精度回升
    public int P9Agility = 0;        //机动
    public int P10Hp = 0;        //生命值
    public int P11Def = 0;        //防御力

    public TotalDataMerc()
    {

    }

    public MercDataArchive ArchiveData { get; set; }
    public EquipData TotalEquipData { get; set; }

    /// <summary>
    /// Without an archive this does nothing and the previous field values stay in place. Otherwise
    /// equipment is rebuilt before the stat updates, because each of them adds TotalEquipData
    /// bonuses.
    /// </summary>
    public void Refresh()
    {
        if(ArchiveData == null)
        {
            return;
        }

        UpdateEquips();

        UpdatePower();
        UpdateHp();
        UpdateAttack();
        UpdateDef();
    }

    void UpdateEquips()
    {
        // Replacing the object means nothing from a previous Refresh is reused.
        TotalEquipData = new EquipData();
        TotalEquipData.Enhance(GetEquipDataOnLevel("50001"));
        TotalEquipData.Enhance(GetEquipDataOnLevel("50002"));
        TotalEquipData.Enhance(GetEquipDataOnLevel("50003"));
        TotalEquipData.Enhance(GetEquipDataOnLevel("50004"));
        TotalEquipData.Enhance(GetEquipDataOnLevel("50005"));
    }

    /// <summary>
    /// Fetches the equipment data for a category from DataCenter and sets its EquipLevel to the
    /// level this mercenary's archive records for that category.
    /// </summary>
    EquipData GetEquipDataOnLevel(string categoryID)
    {
        EquipData equipData = DataCenter.instance.GetEquipData(categoryID);
        equipData.EquipLevel = ArchiveData.GetEquipLevel(categoryID);
        return equipData;
    }

    /// <summary>
    /// 战斗力 = 角色力量 + 武器力量 + 装备力量
    /// </summary>
    void UpdatePower()
    {
        MercData mercData = DataCenter.instance.GetMercData(ArchiveData, true);
        WeaponDataArchive weaponArchive = ArchiveData.GetEquipedWeaponArchive();
        // Without a weapon archive, weapon power is taken at level 1.
        int weaponLevel = 1;
        if(weaponArchive != null)
        {
            weaponLevel = weaponArchive.Level;
        }

        WeaponStarData weaponStarData = ArchiveData.GetEquipedWeapon();
        float weaponPower = weaponStarData.WeaponBaseData.P0PowerOnLevel(weaponLevel);
            
        // Power is the sum of level-based base power, equipment power and weapon power, scaled by
        // AtkDiscount and floored. For example, 100 + 30 + 50.5 = 180.5, times 0.8 is 144.4,
        // stored as 144.
        float power = mercData.P0Power(ArchiveData.Level);
        power += TotalEquipData.EnhanceP0Power;
        power += weaponPower;
        power = Mathf.FloorToInt(power* mercData.AtkDiscount);
        P0Power = power;
    }

    void UpdateHp()
    {
        MercData mercData = DataCenter.instance.GetMercData(ArchiveData, true);
        P10Hp = mercData.P1Hp(ArchiveData.Level);
        P10Hp += TotalEquipData.EnhanceP4Hp;
    }

    void UpdateAttack()
    {
        MercData mercData = DataCenter.instance.GetMercData(ArchiveData, true);
        P1Attack = mercData.P2Attk(ArchiveData.Level);
        // Only the equipment bonus is floored here; the base value from P2Attk is added as
        // returned.
        P1Attack += Mathf.FloorToInt(TotalEquipData.EnhanceP1Attack);
    }

    void UpdateDef()
    {
        MercData mercData = DataCenter.instance.GetMercData(ArchiveData, true);
        P11Def = mercData.P3Def(ArchiveData.Level);
        P11Def += TotalEquipData.EnhanceP3Def;
    }

    public override string ToString()
    {
        string str = " P0Power=" + P0Power + " P1Attack=" + P1Attack + " P2Critical=" + P2Critical + " P3Rate=" + P3Rate + " P4Mag=" + P4Mag + " P5Reload=" + P5Reload + " P6Acc=" + P6Acc + " P7AccDrop=" + P7AccDrop + " P8AccRecover=" + P8AccRecover + " P9Agility=" + P9Agility + " P10Hp=" + P10Hp + " P11Def=" + P11Def;
        return str;
    }
}
