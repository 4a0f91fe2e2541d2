/*
 * Holds one weapon fragment entry read from JSON: its ID, the weapon it belongs to, a source code
 * and an amount. FromText turns the source code into a display label.
 */
using System;
using SimpleJSON;

/// <summary>
/// 武器碎片数据类
/// </summary>
[Serializable]
public class WeaponFragmentData
{
	public string 	ID;						//碎片ID
	public string 	WeaponID;				//武器ID
	public int		Sale;					//可出售通过任务奖励获得碎片
	public int 		Amount;					//数量
	
	public WeaponFragmentData()
	{
	}
	
	/// <summary>
	/// 设置武器配置数据
	/// </summary>
	public void ParseData(JSONNode node)
	{
		ID 		= node["ID"].Value;		
		WeaponID	= node["WeaponID"].Value;
		Sale		= node["Sale"].AsInt;
		Amount 		= node["Amount"].AsInt;
	}
	
	public override string ToString()
	{
		string data = "ID=" + ID + 
			" WeaponID=" + WeaponID + 
			" Sale=" + Sale +
			" Amount=" + Amount;
		
		return data;
	}

	/// <summary>
	/// 来源描述
	/// </summary>
	/// <returns></returns>
	public string FromText()
	{
		string retStr = "未知";
		// Codes 0–3 map to fixed labels; any other code keeps the default label.
		switch( Sale )
		{
			case 0 :
				retStr = "不可购买";
				break;
			case 1 :
				retStr = "商店";
				break;
			case 2 :
				retStr = "战役模式";
				break;
			case 3 :
				retStr = "无尽模式";
				break;
		}
		return retStr;
	}
}
