/*
 * Holds one mercenary's saved state: identity, team slot, level, experience, star, equipped weapon
 * and five equipment levels. JsonNode and ParseData round-trip that state through SimpleJSON using
 * the same keys. Level, star and equipment changes are made in place. LevelUp and ExpLevelUp read
 * the experience thresholds through DataCenter. The weapon methods resolve the weapon through the
 * player archive in DataCenter. Derived totals live in a lazily built TotalDataMerc that points
 * back to this record.
 */
using UnityEngine;
using System;
using SimpleJSON;

[Serializable]
public class MercDataArchive
{
    #region 公开属性

    /// <summary>
    /// None (0) marks a mercenary outside the team. No1 to No4 take the values 1 to 4, and that
    /// integer is what JsonNode saves.
    /// </summary>
    public enum MercNoInTeam
    {
        None = 0,
        No1 = 1, No2, No3, No4,
    }

    public string SeqID = string.Empty;
    public string MercID = string.Empty;
    public bool Equip;
    public MercNoInTeam EquipNo;
    public int Amount;
    public int Level;
    public int Exp;
    public int Star;
    public bool WeaponEquip;
    public string WeaponSeqID = string.Empty;
    public int EquipLevel1 = 1;
    public int EquipLevel2 = 1;
    public int EquipLevel3 = 1;
    public int EquipLevel4 = 1;
    public int EquipLevel5 = 1;
    #endregion

    #region 私有属性
    /// <summary>
    /// Cache behind TotalData. It stays null until the property is first read.
    /// </summary>
    TotalDataMerc totalData;
    #endregion

    #region 公开属性
    public bool IsSelected { get; set; }

    /// <summary>
    /// On the first read it builds the TotalDataMerc, links it back to this archive and calls
    /// Refresh. Later reads return that same object, so callers must refresh it themselves after
    /// changing fields, as LevelUp does.
    /// </summary>
    public TotalDataMerc TotalData
    {
        get
        {
            if (totalData == null)
            {
                totalData = new TotalDataMerc();
                totalData.ArchiveData = this;
                totalData.Refresh();
            }
            return totalData;
        }
    }
    #endregion

    #region 公开函数

    /// <summary>
    /// Every value, numbers and bools included, is written as a string. EquipNo is written as its
    /// integer, for example No3 becomes "3". ParseData reads these keys back with AsInt and AsBool.
    /// </summary>
    public JSONNode JsonNode()
    {
        JSONClass node = new JSONClass();

        node["SeqID"] = SeqID;
        node["MercID"] = MercID;
        node["Equip"] = Equip.ToString();
        node["EquipNo"] = string.Empty + (int)EquipNo;
        node["Amount"] = Amount.ToString();
        node["Level"] = Level.ToString();
        node["Exp"] = Exp.ToString();
        node["Star"] = Star.ToString();
        node["WeaponEquip"] = WeaponEquip.ToString();
        node["WeaponSeqID"] = WeaponSeqID;
        node["EquipLevel1"] = EquipLevel1.ToString();
        node["EquipLevel2"] = EquipLevel2.ToString();
        node["EquipLevel3"] = EquipLevel3.ToString();
        node["EquipLevel4"] = EquipLevel4.ToString();
        node["EquipLevel5"] = EquipLevel5.ToString();

        return node;
    }

    public void ParseData(JSONNode node)
    {
        SeqID = node["SeqID"].Value;
        MercID = node["MercID"].Value;
        Equip = node["Equip"].AsBool;
        // Only 1 to 4 map to a team slot. Zero or any other number falls to None, so a saved value
        // outside that range loads as unequipped.
        switch (node["EquipNo"].AsInt)
        {
            case 1: EquipNo = MercNoInTeam.No1; break;
            case 2: EquipNo = MercNoInTeam.No2; break;
            case 3: EquipNo = MercNoInTeam.No3; break;
            case 4: EquipNo = MercNoInTeam.No4; break;

            case 0:
            default:
                EquipNo = MercNoInTeam.None; break;
        }
        Amount = node["Amount"].AsInt;
        Level = node["Level"].AsInt;
        Exp = node["Exp"].AsInt;
        Star = node["Star"].AsInt;

        WeaponEquip = node["WeaponEquip"].AsBool;
        WeaponSeqID = node["WeaponSeqID"].Value;
        EquipLevel1 = node["EquipLevel1"].AsInt;
        EquipLevel2 = node["EquipLevel2"].AsInt;
        EquipLevel3 = node["EquipLevel3"].AsInt;
        EquipLevel4 = node["EquipLevel4"].AsInt;
        EquipLevel5 = node["EquipLevel5"].AsInt;
    }

    public override string ToString()
    {
        string report = "SeqID=" + SeqID + " MercID=" + MercID + " Equip=" + Equip + " EquipNo=" + EquipNo + " Amount=" + Amount + " Level=" + Level + " Exp=" + Exp + " Star=" + Star + " WeaponEquip=" + WeaponEquip+" WeaponSeqID="+WeaponSeqID+ " EquipLevel1="+EquipLevel1+" EquipLevel2="+EquipLevel2+" EquipLevel3="+EquipLevel3+" EquipLevel4="+EquipLevel4+" EquipLevel5="+EquipLevel5;
        return report;
    }

    /// <summary>
    /// Sets only these six fields. Exp, EquipNo, the weapon fields and the five equipment levels
    /// keep whatever values they already hold.
    /// </summary>
    public void CreateArchive(string inSeqID, string inMercID, int inMercStar, int inAmount, int inLevel, bool inEquip)
    {
        SeqID = inSeqID;
        MercID = inMercID;
        Star = inMercStar;
        Amount = inAmount;
        Level = inLevel;
        Equip = inEquip;
    }

    /// <summary>
    /// The five listed category IDs select EquipLevel1 to EquipLevel5 in order. Any other ID is
    /// logged and returns 1.
    /// </summary>
    public int GetEquipLevel(string equipCategoryID)
    {
        int level = 1;

        switch (equipCategoryID)
        { 
            case "50001":
                level = EquipLevel1;
                break;
            case "50002":
                level = EquipLevel2;
                break;
            case "50003":
                level = EquipLevel3;
                break;
            case "50004":
                level = EquipLevel4;
                break;
            case "50005":
                level = EquipLevel5;
                break;
            default:
                Debug.Log("佣兵查找未知装备分类！"+equipCategoryID);
                break;
        }

        return level;
    }

    // 返回升级情况
    public bool LevelUp(int expAmount)
    {
        // 加经验
        int expTemp = Exp + expAmount;

        // 按经验升级记录新等级
        int levelBatch1 = Level;
        // ExpLevelUp raises Level itself and returns the leftover experience, so Level is read
        // before and after to detect a gain. Exp is overwritten even when no level is gained, so
        // it then just accumulates.
        Exp = ExpLevelUp(expTemp);
        int levelBatch2 = Level;

        if (levelBatch1 < levelBatch2)
        {
            Debug.Log("佣兵升级" + levelBatch1 + " >>> " + levelBatch2);

            // 刷新数据
            TotalData.Refresh();

            return true;
        }

        return false;
    }

    // 按经验升级返回剩余经验
    private int ExpLevelUp(int currentExp)
    {
        int expTemp = currentExp;

        // The threshold comes from this mercenary's MercData for the current Level, which the
        // recursive call has already raised.
        MercData data = DataCenter.instance.GetMercData(this, true);
        int expNextLevel = data.NextExp(Level);

        // Example: Level 3 with 250 experience, and thresholds of 100 for level 3, 120 for level 4
        // and 200 for level 5. The first pass leaves 150 at level 4 and the second leaves 30 at
        // level 5. Then 30 < 200 stops and 30 is returned. A threshold of zero or less stops the
        // climb.
        if (expNextLevel > 0 && expTemp >= expNextLevel)
        {
            expTemp -= expNextLevel;
            Level++;

            // 递归
            expTemp = ExpLevelUp(expTemp);
        }

        return expTemp;
    }

    /// <summary>
    /// Always returns true. No upper bound on Star is checked here.
    /// </summary>
    public bool StarUp()
    {
        int starBefore = Star;
        Star += 1;
        int starAfter = Star;
        Debug.Log("佣兵进阶" + starBefore + " >>> " + starAfter);
        return true;
    }

    /// <summary>
    /// With a weapon equipped, the weapon's ID is read from the player's weapon archive entry
    /// matching WeaponSeqID. Otherwise the ID comes from this mercenary's own MercData.WeaponID.
    /// Either ID is then turned into WeaponStarData.
    /// </summary>
    public WeaponStarData GetEquipedWeapon()
    {
        MercData mercData = DataCenter.instance.GetMercData(this, true);

        WeaponStarData wdata = null;

        if (WeaponEquip)
        {
            WeaponDataArchive wa = DataCenter.instance.PlayerArchive.GetWeaponArchive(WeaponSeqID);
            wdata = DataCenter.instance.GetWeaponStarData(wa.WeaponID, true);
        }
        else
        {
            wdata = DataCenter.instance.GetWeaponStarData(mercData.WeaponID, true);
        }

        return wdata;
    }

    /// <summary>
    /// Returns null when no weapon is equipped, unlike GetEquipedWeapon, which falls back to the
    /// mercenary's own weapon.
    /// </summary>
    public WeaponDataArchive GetEquipedWeaponArchive()
    {
        if (WeaponEquip)
        {
            return DataCenter.instance.PlayerArchive.GetWeaponArchive(WeaponSeqID);
        }

        return null;
    }

    public void EquipUp(MercNoInTeam equipNo)
    {
        Equip = true;
        EquipNo = equipNo;
    }

    /// <summary>
    /// Leaving the team also strips the weapon through EquipDownWeapon.
    /// </summary>
    public void EquipDown()
    {
        Equip = false;
        EquipNo = MercNoInTeam.None;

        // 卸载武器
        EquipDownWeapon();
    }

    /// <summary>
    /// Changes only this record. The matching WeaponDataArchive is not marked as equipped here.
    /// </summary>
    public void EquipUpWeapon(string weaponSeqID)
    {
        WeaponSeqID = weaponSeqID;
        WeaponEquip = true;
    }

    /// <summary>
    /// When a weapon is equipped, the matching entry in the player's weapon archive is told to
    /// unequip as well. The local fields are cleared in either case.
    /// </summary>
    public void EquipDownWeapon()
    {
        if (WeaponEquip)
        {
            // 武器库中对应的武器卸下
            WeaponDataArchive wa = DataCenter.instance.PlayerArchive.GetWeaponArchive(WeaponSeqID);
            wa.EquipDown();
        }

        WeaponSeqID = string.Empty;
        WeaponEquip = false;
    }
    #endregion
}
