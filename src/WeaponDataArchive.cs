/*
 * Holds one owned weapon's saved state: which configured weapon it is, its amount and level, and
 * whether and where it is equipped. JsonNode writes every field as a string under the same keys
 * that ParseData reads. CreateArchive, EquipUp and EquipDown change this state between saves.
 */
using System;
using SimpleJSON;

/// <summary>
/// 武器数据类
/// </summary>
[Serializable]
public class WeaponDataArchive
{	
	/// <summary>
	/// Saved as its integer value; 1–5 are team slots, and OnMerc marks a weapon equipped on a
	/// merc.
	/// </summary>
	public enum WeaponNoInTeam
	{
		None = 0,
		No1 = 1,
		No2 = 2,
		No3 = 3,
		No4 = 4,
		No5 = 5,
		OnMerc = 100
		
	}

	public const string PREF_WEAPON_SEQ1 = "1";
	public const string PREF_WEAPON_SEQ2 = "2";
	public const string PREF_WEAPON_SEQ3 = "3";
	public const string PREF_WEAPON_SEQ4 = "4";

	public const string PREF_WEAPON_ID1 = "1100301";
	public const string PREF_WEAPON_ID2 = "2100801";
	public const string PREF_WEAPON_ID3 = "3100101";
	public const string PREF_WEAPON_ID4 = "4100101";

	//instance data
	public string  	SeqID = string.Empty;
	public string  	WeaponID = string.Empty;
	public bool	   	Equip;
	public WeaponNoInTeam EquipNo;	//1-5
	public int	   	Amount;
	public int	   	Level;
	public bool	   	IsHdieWeapon;	//表示是否在武器界面中是否暂时隐藏

	public WeaponDataArchive()
	{
	
	}
	

	
	/// <summary>
	/// 写json
	/// </summary>
	/// <returns></returns>
	public JSONNode JsonNode()
	{
		JSONClass jsonData = new JSONClass();
		jsonData["SeqID"]    		= SeqID;
		jsonData["WeaponID"] 		= WeaponID;
		jsonData["Equip"]   		= Equip.ToString();
		// The enum is written as its number, for example OnMerc as "100", which matches the cases
		// ParseData accepts.
		jsonData["EquipNo"]  		= ((int)EquipNo).ToString();
		jsonData["Amount"]  		= Amount.ToString();
		jsonData["Level"]  			= Level.ToString();
		jsonData["IsHdieWeapon"]  	= IsHdieWeapon.ToString();
		return  jsonData;
	}
	
	/// <summary>
	/// 设置武器配置数据
	/// </summary>
	public void ParseData(JSONNode node)
	{
		SeqID      		= node["SeqID"].Value;
		WeaponID  		= node["WeaponID"].Value;	
		Equip	   		= node["Equip"].AsBool;
		int equipNo		= node["EquipNo"].AsInt;
		// Any number other than 1–5 or 100 falls back to None instead of being cast, so an
		// unexpected saved value never becomes an undefined enum member.
		switch (equipNo)
		{
			case 1:
			EquipNo = WeaponNoInTeam.No1;
			break;
			case 2:
			EquipNo = WeaponNoInTeam.No2;
			break;
			case 3:
			EquipNo = WeaponNoInTeam.No3;
			break;
			case 4:
			EquipNo = WeaponNoInTeam.No4;
			break;
			case 5:
			EquipNo = WeaponNoInTeam.No5;
			break;
			case 100:
			EquipNo = WeaponNoInTeam.OnMerc;
			break;
			case 0:
			default:
			EquipNo = WeaponNoInTeam.None;
			break;
		}
		Amount	   		= node["Amount"].AsInt;	
		Level	   		= node["Level"].AsInt;			
		IsHdieWeapon	= node["IsHdieWeapon"].AsBool;
	}

	
	/// <summary>
	/// 创建存档数据
	/// </summary>
	public void CreateArchive(string inSeqID, string inWeaponID, int inAmount, int inLevel, bool inEquip, bool isHide)
	{
		// Leaves EquipNo as it was (None on a new object), even when inEquip is true, until
		// EquipUp sets a slot.
		SeqID		= inSeqID;
		WeaponID	= inWeaponID;
		Amount		= inAmount;
		Level		= inLevel;
		Equip		= inEquip;
		IsHdieWeapon = isHide;
	}

	public bool IsMercEquiped()
	{
		// Needs both the Equip flag and the OnMerc slot; a weapon in team slots 1–5 returns false.
		if ( Equip && EquipNo == WeaponNoInTeam.OnMerc )
		{
			return true;
		}
		return false;
	}

	public void EquipUp(WeaponNoInTeam equipNo)
	{
		Equip = true;
		EquipNo = equipNo;
	}

	public void EquipDown()
	{
		// Clears the flag and the slot together, so IsMercEquiped and later saves agree.
		Equip = false;
		EquipNo = WeaponNoInTeam.None;
	}

	public override string ToString()
	{
		string data = "SeqID=" + SeqID + 
			" WeaponID=" + WeaponID +
			" Equip=" + Equip +
			" EquipNo=" + EquipNo + 
			" Amount=" + Amount + 
			" Level=" + Level + 
			" IsHdieWeapon=" + IsHdieWeapon;

		return data;
	}

}
