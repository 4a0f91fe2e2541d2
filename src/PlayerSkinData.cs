/*
 * Holds a player skin's shop price and combat stats read from one JSON config row, plus a small
 * save record of whether the player owns and equips that skin. PlayerSkinData.ParseData fills
 * every field from a node and fixes the inherited role type to Player. PlayerSkinDataArchive
 * writes itself out with JsonNode and reads back with ParseData, so both methods must use the same
 * keys.
 */
using System;
using UnityEngine;
using SimpleJSON;
using DG.Tweening;

[System.Serializable]
public class PlayerSkinData:RoleSkinData
{
	public string Prefab;
	public string Sprite;
	public SkinGender Gender;
	public string Name;
	
	public string PriceType;	//货币类型
	public int Price;	//货币价格
	
	public float P0Power;	//综合实力
	public float P1Attack;	// 攻击系数
	public float P2Critical;	// 暴击系数
	public float P3Rate;	// 射速系数（影响连射）
	public int P4Mag;	//弹匣容量
	public float P5Reload;	// 装弹系数
	public float P6Acc;	// 初始射击精准度
	public float P7AccDrop;	// 射击散射距离增量系数（强度）
	public float P8AccRecover;	// 散射距离恢复系数
	public int P9Agility;	// 角色的敏捷系数，影响换弹位移时间
	public int P10Hp;	// 角色初始生命,进游戏时的血量
	public int P11Def;	// 角色初始防御值
	
	public PlayerSkinData()
	{
	}
	
	/// <summary>
	/// Each field is read by its key; with SimpleJSON a missing or non-numeric numeric field reads
	/// as 0.
	/// </summary>
	public void ParseData(JSONNode node)
	{
		ID = node["ID"].Value;
		// This is set here rather than read from the node, so every parsed skin counts as a player
		// role whatever the row says.
		RoleType = RoundRoleType.Player;
		Prefab = node["Prefab"].Value;
		Sprite = node["Sprite"].Value;
		// Only a Gender of exactly 1 maps to Male; 0, 2 or a missing field all give Female.
		if(node["Gender"].AsInt == 1)
			Gender = SkinGender.Male;
		else
			Gender = SkinGender.Female;
		Name = node["Name"].Value;
		PriceType = node["PriceType"].Value;
		Price = node["Price"].AsInt;
		
		P0Power = node["P0Power"].AsFloat;
		P1Attack = node["P1Attack"].AsFloat;
		P2Critical = node["P2Critical"].AsFloat;
		P3Rate = node["P3Rate"].AsFloat;
		P4Mag = node["P4Mag"].AsInt;
		P5Reload = node["P5Reload"].AsFloat;
		P6Acc = node["P6Acc"].AsFloat;
		P7AccDrop = node["P7AccDrop"].AsFloat;
		P8AccRecover = node["P8AccRecover"].AsFloat;
		P9Agility = node["P9Agility"].AsInt;
		P10Hp = node["P10Hp"].AsInt;
		P11Def = node["P11Def"].AsInt;
	}
	
    public override string ToString ()
    {
        string msg = "ID=" + ID + " Prefab=" + Prefab + " Sprite=" + Sprite + " Gender=" + Gender + " Name=" + Name+
			" P0Power="+P0Power+" P1Attack="+P1Attack+" P2Critical="+ P2Critical+" P3Rate="+ P3Rate+" P4Mag="+ P4Mag+
		" P5Reload="+ P5Reload+" P6Acc="+ P6Acc+" P7AccDrop="+ P7AccDrop+" P8AccRecover="+ P8AccRecover+" P9Agility="+ P9Agility+
		" P10Hp="+ P10Hp+" P11Def="+ P11Def;
        return msg;
    }
}

[System.Serializable]
public class PlayerSkinDataArchive
{
	public string ID = string.Empty;
	public bool Equip;
	public int Amount;

	public PlayerSkinDataArchive()
	{
	}
	
	/// <summary>
	/// Equip and Amount are written as text such as "True" and "3", and ParseData turns them back
	/// with AsBool and AsInt, so a key renamed here needs the same change there.
	/// </summary>
	public JSONNode JsonNode()
	{
		JSONClass data = new JSONClass();
		data["ID"] = ID;
		data["Equip"] = Equip.ToString();
		data["Amount"] = Amount.ToString();
		return data;
	}
	
	public void ParseData(JSONNode node)
	{
		ID = node["ID"].Value;
		Equip = node["Equip"].AsBool;
		Amount = node["Amount"].AsInt;
	}
	public override string ToString ()
    {
        return "ID="+ID+" Equip="+Equip+" Amount="+Amount;
    }
}
