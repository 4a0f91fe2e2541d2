/*
 * Holds the weapon and diamond price needed for each star upgrade of one base weapon, read from
 * JSON, and looks up the price for a given current star.
 */
using System;
using SimpleJSON;

/// <summary>
/// 武器升星需求数据类
/// </summary>
[Serializable]
public class WeaponStarUpPriceData
{	

	public string 		WeaponBaseID;			//武器基础ID
	public string 		Star1ID;				//从1星升级到2星需要武器
	public int 			Star1Price;				//从1星升级到2星需要钻石
	public string 		Star2ID;				//从2星升级到3星需要武器
	public int 			Star2Price;				//从2星升级到3星需要钻石
	public string 		Star3ID;				//从3星升级到4星需要武器
	public int 			Star3Price;				//从3星升级到4星需要钻石
	public string 		Star4ID;				//从4星升级到5星需要武器
	public int 			Star4Price;				//从4星升级到5星需要钻石
	public string 		Star5ID;				//从5星升级到6星需要武器
	public int 			Star5Price;				//从5星升级到6星需要钻石
	public string 		Star6ID;				//从6星升级到7星需要武器
	public int 			Star6Price;				//从6星升级到7星需要钻石
	public string 		Star7ID;				//从7星升级到8星需要武器
	public int 			Star7Price;				//从7星升级到8星需要钻石
		
	public WeaponStarUpPriceData()
	{
	
	}
	
	/// <summary>
	/// 设置武器配置数据
	/// </summary>
	public void ParseData(JSONNode node)
	{
		// Each upgrade step uses a pair of keys with the same number, StarNID and StarNPrice, for
		// going from star N to N + 1.
		WeaponBaseID 	= node["WeaponBaseID"].Value;
		Star1ID 		= node["Star1ID"].Value;
		Star1Price		= node["Star1Price"].AsInt;
		Star2ID 		= node["Star2ID"].Value;
		Star2Price		= node["Star2Price"].AsInt;
		Star3ID 		= node["Star3ID"].Value;
		Star3Price		= node["Star3Price"].AsInt;
		Star4ID 		= node["Star4ID"].Value;
		Star4Price		= node["Star4Price"].AsInt;
		Star5ID 		= node["Star5ID"].Value;
		Star5Price		= node["Star5Price"].AsInt;
		Star6ID 		= node["Star6ID"].Value;
		Star6Price		= node["Star6Price"].AsInt;
		Star7ID 		= node["Star7ID"].Value;
		Star7Price		= node["Star7Price"].AsInt;
	}

	/// <summary>
	/// 查询升级所需的钻石
	/// </summary>
	public int QueryStarUpDiamond(int star)
	{
		// Any star outside 1–7 returns 100000, including 8 and above where no further upgrade is
		// listed, so callers get a price instead of an error.
		int price = 100000;
		switch ( star )
		{
			// The argument is the current star: star 3 returns Star3Price, the cost of going from
			// 3 to 4 stars.
			case 1 :
				price = Star1Price;
				break;
			case 2 :
				price = Star2Price;
				break;
			case 3 :
				price = Star3Price;
				break;
			case 4 :
				price = Star4Price;
				break;
			case 5 :
				price = Star5Price;
				break;
			case 6 :
				price = Star6Price;
				break;
			case 7 :
				price = Star7Price;
				break;
		}
		return price;

	}

	public override string ToString()
	{
		string data = 	" WeaponBaseID=" + WeaponBaseID + 
						" Star1ID=" + Star1ID + 
						" Star1Price=" + Star1Price +
						" Star2ID=" + Star2ID + 
						" Star2Price=" + Star2Price +
						" Star3ID=" + Star3ID + 
						" Star3Price=" + Star3Price + 
						" Star4ID=" + Star4ID + 
						" Star4Price=" + Star4Price + 
						" Star5ID=" + Star5ID + 
						" Star5Price=" + Star5Price + 
						" Star6ID=" + Star6ID + 
						" Star6Price=" + Star6Price + 
						" Star7ID=" + Star7ID + 
						" Star7Price=" + Star7Price;

		
		return data;
	}
}
