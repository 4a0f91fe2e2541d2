/*
 * Describes an enemy type read from JSON, with HP and defence given at level 1 and level 100 and
 * linearly interpolated for the levels between. ParseData derives per-level rates from those
 * endpoints. Setting EquipLevel caches the HP and defence for that level in EquipP0Hp and
 * EquipP1Def.
 */
using UnityEngine;
using System;
using SimpleJSON;

[Serializable]
public class EnemySkinData : RoleSkinData {
    public string Name;
    public string Prefab;
    public string WeaponId;
    public int LevelHp1;
    public int LevelHp100;
    public int LevelDef1;
    public int LevelDef100;

    public int DropCoin;
    public int DropDiamond;
    
    public float RateP0Hp;
    public float RateP1Def;

    private int LevelMax = 100;

    private int equipLevel = 1;
    public int EquipLevel
    {
        get { return equipLevel; }
        set
        {
            equipLevel = value;
            this.equipP0Hp = P0HpOnLevel(equipLevel);
            this.equipP1Def = P1DefOnLevel(equipLevel);
        }
    }

    /// <summary>
    /// Stays 0 until EquipLevel is assigned, since the default equipLevel of 1 does not run the
    /// setter.
    /// </summary>
    private int equipP0Hp;
    public int EquipP0Hp
    {
        get { return equipP0Hp;}
    }

    private int equipP1Def;
    public int EquipP1Def
    {
        get { return equipP1Def; }
    }

    public int P0HpOnLevel(int level)
    {
        // The exact level-100 value is returned at the top level, so float rounding in the formula
        // cannot change it. Other levels use LevelHp1 plus (level - 1) times the rate; for
        // example, 100 and 1090 give a rate of 10, and level 50 gives 590. Levels above 100 go
        // past LevelHp100 on the same line.
        if (level == LevelMax)
            return LevelHp100;
        return Mathf.FloorToInt(LevelHp1 + (level - 1) * RateP0Hp);
    }

    public int P1DefOnLevel(int level)
    {
        if (level == LevelMax)
            return LevelDef100;
        return Mathf.FloorToInt(LevelDef1 + (level - 1) * RateP1Def);
    }

    public EnemySkinData(){}

    public void ParseData(SimpleJSON.JSONNode node)
    {
        this.ID = node["ID"].Value;
        // RoleType codes outside 1 to 10 match no case and leave RoleType as it was.
        switch (node["RoleType"].AsInt)
        {
            case 1: this.RoleType = RoundRoleType.Hostage; break;
            case 2: this.RoleType = RoundRoleType.EnemyVip; break;
            case 3: this.RoleType = RoundRoleType.EnemyBoss; break;
            case 4: this.RoleType = RoundRoleType.EnemyRifle; break;
            case 5: this.RoleType = RoundRoleType.EnemySnipe; break;
            case 6: this.RoleType = RoundRoleType.EnemyGrenade; break;
            case 7: this.RoleType = RoundRoleType.EnemyRpg; break;
            case 8: this.RoleType = RoundRoleType.EnemyTank; break;
            case 9: this.RoleType = RoundRoleType.EnemyHelicopter; break;
            case 10: this.RoleType = RoundRoleType.EnemyBox; break;
        }
        this.SubType = node["SubType"].AsInt;
        this.Name = node["Name"].Value;
        this.Prefab = node["Prefab"].Value;
        this.WeaponId = node["WeaponId"].Value;
        this.LevelHp1 = node["LevelHp1"].AsInt;
        this.LevelHp100 = node["LevelHp100"].AsInt;
        this.LevelDef1 = node["LevelDef1"].AsInt;
        this.LevelDef100 = node["LevelDef100"].AsInt;
        this.DropCoin = node["DropCoin"].AsInt;
        this.DropDiamond = node["DropDiamond"].AsInt;

        // The rates spread the difference between level 1 and level 100 over 99 steps, so they
        // need the LevelHp and LevelDef fields read first.
        float xRange = (LevelMax - 1f);
        this.RateP0Hp = (LevelHp100 - LevelHp1) / xRange;
        this.RateP1Def = (LevelDef100 - LevelDef1) / xRange;
    }

    public void CopyDataFrom(EnemySkinData skinData)
    {
        this.ID = skinData.ID;
        this.SubType = skinData.SubType;
        this.RoleType = skinData.RoleType;
        this.Name = skinData.Name;
        this.Prefab = skinData.Prefab;
        this.WeaponId = skinData.WeaponId;
        this.LevelHp1 = skinData.LevelHp1;
        this.LevelHp100 = skinData.LevelHp100;
        this.LevelDef1 = skinData.LevelDef1;
        this.LevelDef100 = skinData.LevelDef100;
        this.DropCoin = skinData.DropCoin;
        this.DropDiamond = skinData.DropDiamond;

        this.RateP0Hp = skinData.RateP0Hp;
        this.RateP1Def = skinData.RateP1Def;

        // EquipLevel is assigned last so that its setter computes EquipP0Hp and EquipP1Def from
        // the values and rates just copied.
        this.EquipLevel = skinData.EquipLevel;
    }

    public override string ToString()
    {
        string str = "ID=" + ID + " RoleType=" + RoleType + " SubType=" + SubType + " Name=" + Name
        + " Prefab=" + Prefab + " WeaponId=" + WeaponId + " LevelHp1=" + LevelHp1 + " LevelHp100=" + LevelHp100
        + " LevelDef1=" + LevelDef1 + " LevelDef100=" + LevelDef100+ " DropCoin=" + DropCoin + " DropDiamond=" + DropDiamond;
        return str;
    }
}
