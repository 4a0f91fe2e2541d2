/*
 * Describes a prop from config and its save-file counterpart. PropData reads its fields from JSON,
 * sorts props into warehouse groups by the numeric PropType, and can collect the gate-mode levels
 * that drop it. The static helpers compare raw IDs against the fixed ID constants. PropDataArchive
 * keeps a per-player count both as a plain Amount and as encrypted text in EnAmount, and starts at
 * zero for a prop or a weapon fragment.
 */
using System;
using UnityEngine;
using SimpleJSON;
using DG.Tweening;
using System.Collections.Generic;

[System.Serializable]
public class PropData
{
	public string ID;
	public string Name;
	public int PropType;
	public string Sprite;
	public const string PropIDGrenade = "61001";	// 手雷
	public const string PropIDRpg = "61002";	// 火箭筒
	
	public const string PropIDAid = "62001";	// 紧急包
	public const string PropIDRevive = "62002";	// 复活币
	public const string PropIDRake = "62003";	// 耙子
	
	public const string PropIDEnergy = "63001";	// 耗能币
	public const string PropIDCoin = "63002";	// 金币
	public const string PropIDDiamond = "63003";	// 钻石
	public const string PropIDExp = "63004";	// 经验球
	
	public const string PropIDMercExpCard1 = "66101"; //佣兵经验卡1
	public const string PropIDMercExpCard2 = "66102"; //佣兵经验卡2
	public const string PropIDMercExpCard3 = "66103"; //佣兵经验卡3
	
	public int Star = 1;
	/// <summary>
	/// This is filled only by UpdateProduceLevels, keyed by level ID, and stays empty until that is
	/// called.
	/// </summary>
	private Dictionary<string, LevelData> produceLevels = new Dictionary<string, LevelData>();
	
	public int Param;
	
	public PropData()
	{

	}
	
	public Dictionary<string, LevelData> ProduceLevels{
		get{
			return produceLevels;
		}
	}
	
	public void ParseData(JSONNode node)
	{
		ID = node["ID"].Value;
		Name = node["Name"].Value;
		PropType = node["PropType"].AsInt;
		// This replaces the default of 1; a missing Star field reads as 0.
		Star = node["Star"].AsInt;
		Sprite = node["Sprite"].Value;
		Param = node["Param"].AsInt;
	}
	
	/// <summary>
	/// PropType 1 or 2 is a warehouse prop; 4 or 5 is a warehouse part, which IsCategoryPart and
	/// IsCategoryEquip split further.
	/// </summary>
	public bool IsWarehouseProp(){
		bool isTrue = false;
		if(PropType ==1 || PropType == 2)
			isTrue = true;
		return isTrue;
	}
	
	public bool IsWarehousePart(){
		bool isTrue = false;
		if(PropType ==4 || PropType == 5)
			isTrue = true;
		return isTrue;
	}
	
	public bool IsCategoryPart(){
		return PropType == 4;
	}
	
	public bool IsCategoryEquip(){
		return PropType == 5;
	}
	
	/// <summary>
	/// Rebuilds the map from scratch: a level is kept only if it is in gate mode and any of its
	/// three must-drop slots equals this prop's ID. Keys come from the source dictionary, so Add
	/// never meets a duplicate.
	/// </summary>
	public void UpdateProduceLevels(Dictionary<string, LevelData> levelDatas){
		produceLevels.Clear();
		
		foreach(string levelID in levelDatas.Keys){
			LevelData levelData = levelDatas[levelID];
			if(!levelData.IsGateMode())
				continue;
			
			if(levelData.MustDrop1 == ID || levelData.MustDrop2 == ID || levelData.MustDrop3 == ID)
				produceLevels.Add(levelID, levelData);
		}
	}
	
    public override string ToString ()
    {
        string msg = "ID=" + ID + " Name=" + Name + " PropType=" + PropType + " Star=" + Star + " Sprite=" + Sprite+
			" Param="+ Param;
        return msg;
    }
	
	public static bool IsCoin(string propID){
		if(propID == PropIDCoin)
			return true;
		return false;
	}
	
	public static bool IsDiamond(string propID){
		if(propID == PropIDDiamond)
			return true;
		return false;
	}
}

[System.Serializable]
public class PropDataArchive
{
	public string ID = string.Empty;
	public int Amount;
	public string EnAmount = string.Empty;
	public bool ShowInWarehouse;
	
	public PropDataArchive()
	{
	}
	
	public JSONNode JsonNode()
	{
		JSONClass data = new JSONClass();
		data["ID"] = ID;
		data["Amount"] = Amount.ToString();
		data["EnAmount"] = EnAmount;
		data["ShowInWarehouse"] = ShowInWarehouse.ToString();
		return data;
	}
	
	public void ParseData(JSONNode node)
	{
		ID = node["ID"].Value;
		Amount = node["Amount"].AsInt;
		EnAmount = node["EnAmount"].Value;
		ShowInWarehouse = node["ShowInWarehouse"].AsBool;
		
		// A stored EnAmount of "0" is replaced by the encrypted text of the parsed Amount rather
		// than kept as "0".
		if(EnAmount == "0"){
			EnAmount = DataEncrypt.instance.EncryptData(string.Empty+Amount);
		}
		
	}
	
	/// <summary>
	/// Both overloads start a fresh record: Amount 0, the encrypted text of 0 in EnAmount, and
	/// hidden from the warehouse.
	/// </summary>
	public void CreateArchive(WeaponFragmentData fragmentData){
		ID = fragmentData.ID;
		Amount = 0;
		EnAmount = DataEncrypt.instance.EncryptData(string.Empty+Amount);
		
		ShowInWarehouse = false;
	}
	
	public void CreateArchive(PropData propData){
		ID = propData.ID;
		Amount = 0;
		EnAmount = DataEncrypt.instance.EncryptData(string.Empty+Amount);
		
		ShowInWarehouse = false;
	}
	
	public override string ToString ()
    {
        string msg = "ID=" + ID + " Amount=" + Amount + " EnAmount=" + EnAmount+ " ShowInWarehouse=" + ShowInWarehouse;
        return msg;
    }
}
