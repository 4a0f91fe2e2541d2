/*
 * Holds the static definition of a mercenary loaded from a SimpleJSON node: weapon, star range,
 * gender, art assets, price and four stat curves. Each stat is stored as a base value (P1) and a
 * per-level increment (P2). P0Power, P1Hp, P2Attk and P3Def evaluate those lines for a given
 * level. NextExp computes a per-level experience value rounded down to a multiple of 5.
 */
using System;
using SimpleJSON;
using UnityEngine;

// merc data
[Serializable]
public class MercData
{
    public string ID = string.Empty;

    public string Name = string.Empty;

    //p0主要武器类型
    public WeaponTypes WeaponType;
    //战斗配置对应的武器id
    public string WeaponID;
    //连击提高折扣
    public float AtkDiscount;

    public int InitialStar;//初始星级
    public int MaxStar;//最大星级

    public int P0PowerP1;
    public int P0PowerP2;
    public int P1HpP1;
    public int P1HpP2;
    public int P2AttkP1;
    public int P2AttkP2;
    public int P3DefP1;
    public int P3DefP2;

    //技能
    public string Skill = string.Empty;
    //特点
    public string MercDes = string.Empty;

    //性别
    public SkinGender Gender;

    public string Prefab = string.Empty;

    public string Icon = string.Empty;

    // 价格
    public int Price;
	/// <summary>
	/// This is the default until ParseData runs. ParseData then overwrites it with the node's
	/// value, which is empty if the key is absent.
	/// </summary>
	public string PriceType = "63003";

    public MercData()
    {
    }

    public void ParseData(SimpleJSON.JSONNode node)
    {
        ID = node["ID"].Value;
        Name = node["Name"].Value;
		// The numeric weapon code is converted to a WeaponTypes value by
		// WeaponData.QueryWeaponType.
		WeaponType = WeaponData.QueryWeaponType(node["WeaponType"].AsInt);
        WeaponID = node["WeaponID"].Value;
        AtkDiscount = node["AtkDiscount"].AsFloat;
        InitialStar = node["InitialStar"].AsInt;
        MaxStar = node["MaxStar"].AsInt;

        P0PowerP1 = node["P0PowerP1"].AsInt;
        P0PowerP2 = node["P0PowerP2"].AsInt;
        P1HpP1 = node["P1HpP1"].AsInt;
        P1HpP2 = node["P1HpP2"].AsInt;
        P2AttkP1 = node["P2AttkP1"].AsInt;
        P2AttkP2 = node["P2AttkP2"].AsInt;
        P3DefP1 = node["P3DefP1"].AsInt;
        P3DefP2 = node["P3DefP2"].AsInt;

        Skill = node["Skill"].Value;
        MercDes = node["MercDes"].Value;

		// Only 1 maps to Male, and 0, a missing key or any other code gives Female.
		if (node["Gender"].AsInt == 1)
		{
			Gender = SkinGender.Male;
		}
		else
		{
			Gender = SkinGender.Female;
		}

        Prefab = node["Prefab"].Value;
        Icon = node["Icon"].Value;

		Price = node["Price"].AsInt;
		PriceType = node["PriceType"].Value;
    }

    /// <summary>
    /// The result is linear in level: level 1 returns the base, and each level above adds
    /// P0PowerP2. With base 100, step 20 and level 5, it returns 100 + 4*20 = 180. Level 0 or below
    /// returns less than the base. P1Hp, P2Attk and P3Def follow the same pattern.
    /// </summary>
    public int P0Power(int level)
    {
        return P0PowerP1 + (level - 1) * P0PowerP2;
    }

    public int P1Hp(int level)
    {
        return P1HpP1 + (level - 1) * P1HpP2;
    }

    public int P2Attk(int level)
    {
        return P2AttkP1 + (level - 1) * P2AttkP2;
    }

    public int P3Def(int level)
    {
        return P3DefP1 + (level - 1) * P3DefP2;
    }

    /// <summary>
    /// The formula is evaluated on level - 1 in float math and then floored to a multiple of 5. For
    /// level 1: (0+45)/5 = 9, 9*6 = 54, +6 = 60, giving 60. For level 3: (4+45)/5 = 9.8, 9.8*10 =
    /// 98, +6 = 104, giving 100.
    /// </summary>
    public int NextExp(int level)
    {
        // 当前经验=（当前级数^2+45）/5*（当前级数*2+6）+6
        float nextExp = ((Mathf.Pow(level - 1, 2) + 45) / 5) * ((level - 1) * 2 + 6) + 6;
        int result = Mathf.FloorToInt(nextExp / 5) * 5;
        return result;
    }

    public override string ToString()
    {
        string result = " ID=" + ID + " Name=" + Name + " WeaponType=" + WeaponType + " WeaponID=" + WeaponID + 
            " AtkDiscount=" + AtkDiscount + " InitialStar=" + InitialStar + " MaxStar=" + MaxStar + 
            " P0PowerP1=" + P0PowerP1 + " P0PowerP2=" + P0PowerP2 +
            " P1HpP1=" + P1HpP1 + " P1HpP2=" + P1HpP2 +
            " P2AttkP1=" + P2AttkP1 + " P2AttkP2=" + P2AttkP2 +
            " P3Def1=" + P3DefP1 + " P3Def2=" + P3DefP2 +
            " Skill=" + Skill + " MercDes=" + MercDes + " Gender=" + Gender + " Prefab=" + Prefab + 
            " Icon=" + Icon +
            " Price=" + Price + " PriceType=" + PriceType;
		return result;
    }
}
