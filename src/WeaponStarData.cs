/*
 * Holds one star variant of a weapon, read from a JSON row that stores several variants under
 * numbered keys and links each to shared base weapon data.
 */
using System;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// 武器升星数据类
/// </summary>
[Serializable]
public class WeaponStarData
{
	public string 	WeaponID;				//武器ID
	public int		Star;					//星级
	public string 	WeaponBaseID;			//武器基础ID
	public WeaponData WeaponBaseData;		//武器基础数据
	
	
	public WeaponStarData()
	{
	
	}
	
	/// <summary>
	/// 设置武器配置数据
	/// </summary>
	public void ParseData(JSONNode node, int index)
	{
		// Only the ID and star keys take the suffix: index 2 reads WeaponID2 and Star2, but
		// WeaponBaseID is read without one, so every index in a row shares one base weapon.
		WeaponID 		= node["WeaponID" + index].Value;
		Star			= node["Star" + index].AsInt;
		WeaponBaseID	= node["WeaponBaseID"].Value;
		WeaponBaseData 	= DataCenter.instance.GetWeaponData(WeaponBaseID, true);

	}

	public override string ToString()
	{
		string data = 	" WeaponID=" + WeaponID + 
						" Star=" + Star + 
						" WeaponBaseID=" + WeaponBaseID +
						WeaponBaseData.ToString();
		
		return data;
	}
}
