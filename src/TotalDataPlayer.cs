/*
 * Computes the player's own stats and the team's total power. Refresh rebuilds TotalEquipData from
 * five fixed equipment categories at the player's archived levels. It then sets HP and defence
 * from the default role and skin data plus equipment, and player power from the stronger of the
 * two equipped weapons. Finally it sets TeamPower as player power plus the refreshed power of up
 * to four mercenaries. TeamPower reads Power, so UpdatePlayerPower must run before
 * UpdateTeamPower.
 */
using UnityEngine;

public class TotalDataPlayer {


    public int TeamPower = 0;        //战力
    public int Power = 0;        //力量
    public int Hp = 0;        //生命值
    public int Attack = 0;        //攻击力  后端叫做伤害
    public int Def = 0;        //防御力
    public float Critical = 0;        //暴击率
    public float ChangeMag = 0;        //弹药伤害比例
    public float Pierce = 0;        //穿刺伤害比例

    public TotalDataPlayer() {

    }

    public RoleDataArchive ArchiveData { get; set; }
    public EquipData TotalEquipData { get; set; }

    /// <summary>
    /// With no archive this returns early and keeps the previous values. UpdateEquips runs first
    /// because the HP, defence and power steps all add TotalEquipData bonuses.
    /// </summary>
    public void Refresh()
    {
        if (ArchiveData == null)
        {
            return;
        }

        UpdateEquips();

        UpdateHp();
        UpdateDef();
        UpdatePlayerPower();
        UpdateTeamPower();
    }

    void UpdateEquips()
    {
        TotalEquipData = new EquipData();
        TotalEquipData.Enhance(GetEquipDataOnLevel("50001"));
        TotalEquipData.Enhance(GetEquipDataOnLevel("50002"));
        TotalEquipData.Enhance(GetEquipDataOnLevel("50003"));
        TotalEquipData.Enhance(GetEquipDataOnLevel("50004"));
        TotalEquipData.Enhance(GetEquipDataOnLevel("50005"));
    }

    EquipData GetEquipDataOnLevel(string categoryID)
    {
        EquipData equipData = DataCenter.instance.GetEquipData(categoryID);
        equipData.EquipLevel = ArchiveData.GetEquipLevel(categoryID);
        return equipData;
    }

    void UpdateHp()
    {
        RoleData roleData = DataCenter.instance.GetDefaultRoleData();
        PlayerSkinData skinData = DataCenter.instance.GetDefaultPlayerSkinData();
        // HP is base role HP plus skin HP plus the equipment HP bonus.
        Hp = roleData.Hp + skinData.P10Hp;
        Hp += TotalEquipData.EnhanceP4Hp;
    }

    void UpdateDef()
    {
        RoleData roleData = DataCenter.instance.GetDefaultRoleData();
        PlayerSkinData skinData = DataCenter.instance.GetDefaultPlayerSkinData();
        Def = roleData.Def + skinData.P11Def;
        Def += TotalEquipData.EnhanceP3Def;
    }

    /// <summary>
    /// 战斗力 = 角色力量 + 武器力量
    /// </summary>
    void UpdatePlayerPower()
    {
        // Weapon slots 1 and 2 are each paired with the archive found by the matching WeaponSeqID,
        // so power is read at each weapon's own level.
        WeaponStarData leftWeaponData = DataCenter.instance.GetWeapon1();
        WeaponData leftWeapon = leftWeaponData.WeaponBaseData;
        PlayerArchive playerArchive = DataCenter.instance.PlayerArchive;
        WeaponDataArchive leftWeaponArchive = playerArchive.GetWeaponArchive(playerArchive.WeaponSeqID1);

        WeaponStarData rightWeaponData = DataCenter.instance.GetWeapon2();
        WeaponData rightWeapon = rightWeaponData.WeaponBaseData;
        WeaponDataArchive rightWeaponArchive = playerArchive.GetWeaponArchive(playerArchive.WeaponSeqID2);

        //外观
        PlayerSkinData skinData = DataCenter.instance.GetDefaultPlayerSkinData();

        float left = leftWeapon.P0PowerOnLevel(leftWeaponArchive.Level);
        float right = rightWeapon.P0PowerOnLevel(rightWeaponArchive.Level);
        // Only the stronger weapon counts; on a tie the left value is kept, which is the same
        // number.
        float weaponPower = left;
        if (weaponPower < right)
        {
            weaponPower = right;
        }

        float extraPower = TotalEquipData.EnhanceP0Power;
        // Example: weapons at 40.5 and 55.2 pick 55.2. Adding skin power 10, role level 3 (3 * 20
        // = 60) and equipment 5 gives 130.2, which floors to 130.
        Power = Mathf.FloorToInt(weaponPower + skinData.P0Power + ArchiveData.RoleLevel * 20 + extraPower);
    }

    void UpdateTeamPower()
    {
        // Empty mercenary slots add 0, so a team with no mercenaries has TeamPower equal to Power.
        int teamPower = 0;
        teamPower += QueryMercPower(DataCenter.instance.GetMercArchive1());
        teamPower += QueryMercPower(DataCenter.instance.GetMercArchive2());
        teamPower += QueryMercPower(DataCenter.instance.GetMercArchive3());
        teamPower += QueryMercPower(DataCenter.instance.GetMercArchive4());
        TeamPower = Power + teamPower;
    }

    int QueryMercPower(MercDataArchive mercDataArchive)
    {
        if(mercDataArchive == null)
        {
            return 0;
        }

        // Refreshing first makes the mercenary's power reflect its current archive rather than its
        // last computation; the float power is then floored to an int.
        mercDataArchive.TotalData.Refresh();
        return Mathf.FloorToInt(mercDataArchive.TotalData.P0Power);
    }

    public override string ToString()
    {
        string str = " TeamPower=" + TeamPower + " Power=" + Power + " Hp=" + Hp + " Attack=" + Attack + " Def=" + Def + " Critical=" + Critical + " ChangeMag=" + ChangeMag + " Pierce=" + Pierce;
        return str;
    }
}
