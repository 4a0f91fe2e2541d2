/*
 * Describes an equipment item read from JSON as six base stats with per-level growth. It computes
 * the item's totals for a level, the enhancement it gains from other items, and the coin and
 * material costs of raising its level. Setting EquipLevel fills the Equip totals, while
 * ResetEnhance followed by Enhance on each contributing item builds the Enhance sums. The static
 * queries map a category ID and level to five material requirements, one per quality, and
 * CheckEquipUp combines level, coin and material checks against the player archive in DataCenter.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

[System.Serializable]
public class EquipData  {
    /// <summary>
    /// These are the category IDs QueryMaterialID recognises; any other category yields an empty
    /// material ID.
    /// </summary>
    public const string EquipCategory1 = "50001";
    public const string EquipCategory2 = "50002";
    public const string EquipCategory3 = "50003";
    public const string EquipCategory4 = "50004";
    public const string EquipCategory5 = "50005";

	public string ID;
	public string Name;
	public string Sprite;

	//功力
	public float P0Power;
	//攻击力
	public float P1Attack;
	//会心(暴击)
	public float P2Critical;
	//防守
	public int P3Def;
	//生命
	public int P4Hp;
	//重装(冷却)
	public float P5Reload;

	//功力成长
	public float P0PowerGrowth;
	//攻击力成长
	public float P1AttackGrowth;
	//会心(暴击)成长
	public float P2CriticalGrowth;
	//防守成长
	public float P3DefGrowth;
	//生命成长
	public float P4HpGrowth;
	//重装(冷却)成长
	public float P5ReloadGrowth;

	//功力总量
	public float EquipP0Power{ get;set; }
	//攻击力总量
	public float EquipP1Attack{ get;set; }
	//会心(暴击)总量
	public float EquipP2Critical{ get;set; }
	//防守总量
	public int EquipP3Def{ get;set; }
	//生命总量
	public int EquipP4Hp{ get;set; }
	//重装(冷却)总量
	public float EquipP5Reload{ get;set; }
	
	//功力增量
	public float EnhanceP0Power{ get;set; }
	//攻击力增量
	public float EnhanceP1Attack{ get;set; }
	//会心(暴击)增量
	public float EnhanceP2Critical{ get;set; }
	//防守增量
	public int EnhanceP3Def{ get;set; }
	//生命增量
	public int EnhanceP4Hp{ get;set; }
	//重装(冷却)增量
	public float EnhanceP5Reload{ get;set; }
	
    /// <summary>
    /// The totals stay at 0 until EquipLevel is assigned, since the default of 1 does not run the
    /// setter.
    /// </summary>
    int equipLevel = 1;
    public int EquipLevel
    {
        get
        {
            return equipLevel;
        }
        set
        {
            equipLevel = value;
            this.EquipP0Power = this.P0PowerOnLevel(equipLevel);
            this.EquipP1Attack = this.P1AttackOnLevel(equipLevel);
            this.EquipP2Critical = this.P2CriticalOnLevel(equipLevel);
            this.EquipP3Def = this.P3DefOnLevel(equipLevel);
            this.EquipP4Hp = this.P4HpOnLevel(equipLevel);
            this.EquipP5Reload = this.P5ReloadOnLevel(equipLevel);
        }
    }

    /// <summary>
    /// Each stat is base plus growth times level, so level 1 already includes one growth step; for
    /// example, P1Attack 10 with growth 2 gives 20 at level 5. Defence and HP are floored to whole
    /// numbers.
    /// </summary>
    public float P0PowerOnLevel(int level)
    {
        return this.P0Power + this.P0PowerGrowth * level;
    }
    public float P1AttackOnLevel(int level)
    {
        return this.P1Attack + this.P1AttackGrowth * level;
    }
    public float P2CriticalOnLevel(int level)
    {
        return this.P2Critical + this.P2CriticalGrowth * level;
    }
    public int P3DefOnLevel(int level)
    {
        return Mathf.FloorToInt(this.P3Def + this.P3DefGrowth * level);
    }
    public int P4HpOnLevel(int level)
    {
        return Mathf.FloorToInt(this.P4Hp + this.P4HpGrowth * level);
    }
    public float P5ReloadOnLevel(int level)
    {
        return this.P5Reload + this.P5ReloadGrowth * level;
    }

	/// <summary>
	/// Reads base stats and growth only and does not recompute the Equip totals, so set EquipLevel
	/// after parsing.
	/// </summary>
	public void ParseData(SimpleJSON.JSONNode node){
		ID = node["ID"].Value;
		Name = node["Name"].Value;
		Sprite = node["Sprite"].Value;

		P0Power = node["P0Power"].AsFloat;
		P1Attack = node["P1Attack"].AsFloat;
		P2Critical = node["P2Critical"].AsFloat;
		P3Def = node["P3Def"].AsInt;
		P4Hp = node["P4Hp"].AsInt;
		P5Reload = node["P5Reload"].AsFloat;

		P0PowerGrowth = node["P0PowerGrowth"].AsFloat;
		P1AttackGrowth = node["P1AttackGrowth"].AsFloat;
		P2CriticalGrowth = node["P2CriticalGrowth"].AsFloat;
		P3DefGrowth = node["P3DefGrowth"].AsFloat;
		P4HpGrowth = node["P4HpGrowth"].AsFloat;
		P5ReloadGrowth = node["P5ReloadGrowth"].AsFloat;
	}

    /// <summary>
    /// Call this before a round of Enhance calls, since Enhance only adds to the current values.
    /// </summary>
    public void ResetEnhance()
    {
        EnhanceP0Power = 0.0f;
        EnhanceP1Attack = 0.0f;
        EnhanceP2Critical = 0.0f;
        EnhanceP3Def = 0;
        EnhanceP4Hp = 0;
        EnhanceP5Reload = 0.0f;
    }

    /// <summary>
    /// Adds the other item's level totals, which are 0 unless that item's EquipLevel has been
    /// assigned.
    /// </summary>
    public void Enhance(EquipData otherData)
    {
        EnhanceP0Power += otherData.EquipP0Power;
        EnhanceP1Attack += otherData.EquipP1Attack;
        EnhanceP2Critical += otherData.EquipP2Critical;
        EnhanceP3Def += otherData.EquipP3Def;
        EnhanceP4Hp += otherData.EquipP4Hp;
        EnhanceP5Reload += otherData.EquipP5Reload;
    }

    /// <summary>
    /// 获取强化装备的材料ID
    /// </summary>
    /// <returns>The materail I.</returns>
    /// <param name="categoryID">Category I.</param>
    /// <param name="quality">装备品质，枚举型1~5</param>
    public static string QueryMaterialID(string categoryID, int quality)
    {
        // Builds "65", then the quality, then "0" and the category's last digit; for example,
        // category 50002 with quality 3 gives 65302. An unknown category is logged and the result
        // is left empty.
        string materialID = string.Empty;
        switch (categoryID)
        {
            case EquipCategory1: materialID = "65" + quality + "01"; break;
            case EquipCategory2: materialID = "65" + quality + "02"; break;
            case EquipCategory3: materialID = "65" + quality + "03"; break;
            case EquipCategory4: materialID = "65" + quality + "04"; break;
            case EquipCategory5: materialID = "65" + quality + "05"; break;
            default: UnityEngine.Debug.Log("得到无效的装备种类！categoryID=" + categoryID + " quality=" + quality); break;
        }
        return materialID;
    }

    /// <summary>
    /// 可否强化装备
    /// </summary>
    /// <returns><c>true</c>, if equip up was checked, <c>false</c> otherwise.</returns>
    /// <param name="equipLevel">Equip level.</param>
    /// <param name="roleLevel">Role level.</param>
    /// <param name="failReason">Fail reason：1等级不能超过角色等级，2金币不够 ，3材料不够</param>
    public static bool CheckEquipUp(string categoryID, int equipLevel, int roleLevel, out int failReason)
    {
        // Checks run in order and the first failure sets failReason: 1 when the item is not below
        // the role level, 2 when the player's coin is short of QueryEquipUpCoin, and 3 when
        // materials are short. Success sets 0.
        if (equipLevel >= roleLevel)
        {
            failReason = 1; 
            return false;
        }

        int needCoin = EquipData.QueryEquipUpCoin(equipLevel);
        if (DataCenter.instance.PlayerArchive.Coin < needCoin)
        {
            failReason = 2;
            return false;
        }

        // The category ID is what IsMaterialFull passes on to QueryMaterialData to pick the
        // materials.
        if (!IsMaterialFull(categoryID, equipLevel))
        {
            failReason = 3;
            return false;
        }

        failReason = 0;
        return true;
    }

    public static int QueryEquipUpCoin(int level)
    {
        // The cost is floor(90 + level^1.8 × 10): level 1 costs 100, level 10 costs 720 (10^1.8 ≈
        // 63.1), and level 0 costs 90.
        return Mathf.FloorToInt(90 + Mathf.Pow((float)level, 1.8f) * 10);
    }

    /// <summary>
    ///  检测该装备的材料是否足够
    /// </summary>
    /// <returns><c>true</c>, if full was materialed, <c>false</c> otherwise.</returns>
    /// <param name="equipID">Equip I.</param>
    /// <param name="equipLevel">Equip level.</param>
    public static bool IsMaterialFull(string equipID, int equipLevel)
    {
        List<EquipUpMaterialData> equipUpMaterials = EquipData.QueryEquipUpMaterials(equipID, equipLevel);
        return EquipData.IsMaterialFull(equipUpMaterials, equipID, equipLevel);
    }

    public static bool IsMaterialFull(List<EquipUpMaterialData> materials, string equipID, int equipLevel)
    {
        // Returns false at the first material whose required amount exceeds the player's stock; an
        // empty list returns true.
        for (int i = 0; i < materials.Count; i++)
        {
            EquipUpMaterialData material = materials[i];

            // A zero requirement is skipped without looking up the player's stock.
            if (material.amount == 0)
            {
                continue;
            }

            int currAmount = DataCenter.instance.PlayerArchive.GetPropAmount(material.propData.ID);
            if (material.amount > currAmount)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 查询该装备的五个材料包
    /// </summary>
    /// <returns>The equi up materials.</returns>
    /// <param name="equipID">Equip I.</param>
    /// <param name="equipLevel">Equip level.</param>
    public static List<EquipUpMaterialData> QueryEquipUpMaterials(string equipID, int equipLevel)
    {
        // Always adds five entries, for qualities 1 to 5 in order, including ones that need
        // nothing.
        List<EquipUpMaterialData> datas = new List<EquipUpMaterialData>();

        datas.Add(EquipData.QueryMaterialData(equipID, equipLevel, 1));
        datas.Add(EquipData.QueryMaterialData(equipID, equipLevel, 2));
        datas.Add(EquipData.QueryMaterialData(equipID, equipLevel, 3));
        datas.Add(EquipData.QueryMaterialData(equipID, equipLevel, 4));
        datas.Add(EquipData.QueryMaterialData(equipID, equipLevel, 5));

        return datas;
    }

    public static EquipUpMaterialData QueryMaterialData(string categoryID, int categoryLevel, int quality)
    {
        int qualityCut = 0;
        // Each higher quality starts being needed ten levels later; a quality outside 1 to 5 keeps
        // a cut of 0.
        switch (quality)
        {
            case 1: qualityCut = 0; break;
            case 2: qualityCut = 10; break;
            case 3: qualityCut = 20; break;
            case 4: qualityCut = 30; break;
            case 5: qualityCut = 40; break;
        }

        string materialID = EquipData.QueryMaterialID(categoryID, quality);
        PropData propData = DataCenter.instance.GetPropData(materialID, true);
        // The required count is level minus the cut, floored at 0; for example, level 25 needs 25,
        // 15, 5, 0 and 0 for qualities 1 to 5.
        int amount = categoryLevel - qualityCut;
        if (amount < 0)
        {
            amount = 0;
        }

        EquipUpMaterialData data = new EquipUpMaterialData();
        data.CreateData(propData, amount);
        return data;
    }

    /// <summary>
    /// Prints base and growth values only, not the level totals or enhancements.
    /// </summary>
    public override string ToString ()
    {
        string str = "ID=" + ID + " Name=" + Name + " Sprite=" + Sprite 
                    + " P0Power=" + P0Power + " P1Attack=" + P1Attack + " P2Critical=" + P2Critical
                    + " P3Def=" + P3Def + " P4Hp=" + P4Hp + " P5Reload=" + P5Reload
                    + " P0PowerGrowth=" + P0PowerGrowth + " P1AttackGrowth=" + P1AttackGrowth + " P2CriticalGrowth=" + P2CriticalGrowth
                    + " P3DefGrowth=" + P3DefGrowth + " P4HpGrowth=" + P4HpGrowth + " P5ReloadGrowth=" + P5ReloadGrowth;
		return str;
	}
}


/// <summary>
/// Pairs a material's prop data with how many of it are needed.
/// </summary>
[System.Serializable]
public class EquipUpMaterialData
{
    public PropData propData;
    public int amount;

    public void CreateData(PropData inPropData, int inAmount)
    {
        propData = inPropData;
        amount = inAmount;
    }

    public override string ToString()
    {
        string str = propData.ToString() + " amount=" + amount;
        return str;
    }
}


/// <summary>
/// Records one stat's value before and after an upgrade, for the given equipment.
/// </summary>
[System.Serializable]
public class EquipUpBuffPairData{
    public EquipData equipData; //装备数据
    public string buffName; //buff的名字
    public float buffFrom; //升级前的buff的值
    public float buffTo;//升级后的buff的值

    public void CreateData( EquipData inEquipData, string inBuffName, float inBuffFrom, float inBuffTo)
    {
        equipData = inEquipData;
        buffName = inBuffName;
        buffFrom = inBuffFrom;
        buffTo = inBuffTo;
    }

    public override string ToString()
    {
        string str = equipData.ToString() + " buffName=" + buffName 
            + " buffFrom=" + buffFrom + " buffTo=" + buffTo;
        return str;
    }
}
