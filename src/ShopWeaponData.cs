/*
 * Describes one weapon shop entry loaded from JSON and decides through MatchSale whether it is
 * offered now. ParseData fills the fields, and MatchSale checks the resulting SaleCond against the
 * player archive held by DataCenter.instance.
 */
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class ShopWeaponData {

	public string WeaponID;
	public string PriceType;
	public int Price = 0;
	public ShopSaleCond SaleCond = ShopSaleCond.None;
	public int SaleCondAr = 0;

	public ShopWeaponData () {
	}

	public void ParseData(JSONNode node){
		WeaponID = node ["WeaponID"].Value;
		PriceType = node ["PriceType"].Value;
		Price = node ["Price"].AsInt;
		// Codes 0, 1 and 2 become None, SaleOwner and SaleLevel; any other number also becomes
		// None, which MatchSale always accepts.
		switch (node ["SaleCond"].AsInt){
		case 0:
			SaleCond = ShopSaleCond.None;
			break;
		case 1:
			SaleCond = ShopSaleCond.SaleOwner;
			break;
		case 2:
			SaleCond = ShopSaleCond.SaleLevel;
			break;
		default:
			SaleCond = ShopSaleCond.None;
			break;
		}

		SaleCondAr = node ["SaleCondAr"].AsInt;
	}

	/// <summary>
	/// 触发推荐及限时出售
	/// </summary>
	/// <returns><c>true</c>, if sale was matched, <c>false</c> otherwise.</returns>
    public bool MatchSale()
    {
        // SaleOwner needs HasWeapon(WeaponID, true) to be true. SaleLevel needs a RoleLevel of at
        // least SaleCondAr, so SaleCondAr 15 rejects level 14 and accepts level 15. SaleCondAr is
        // ignored for the other conditions.
        bool saleData = false;
        switch (SaleCond)
        {
            case ShopSaleCond.None:
                saleData = true;
                break;
            case ShopSaleCond.SaleOwner:
                if (DataCenter.instance.PlayerArchive.HasWeapon(WeaponID, true))
                {
                    saleData = true;
                }
                else
                {
                    saleData = false;
                }
                break;
            case ShopSaleCond.SaleLevel:
			if (DataCenter.instance.PlayerArchive.RoleData.RoleLevel < SaleCondAr) {
				saleData = false;
			} else {
				saleData = true;
			}
			break;

            default:
                saleData = true;
                break;
        }

        return saleData;
    }

	public override string ToString ()
	{
		string strLog = " WeaponID=" + WeaponID +
			" PriceType=" + PriceType +
			" Price=" + Price +
			" SaleCond=" + SaleCond +
			" SaleCondAr=" + SaleCondAr;
		return strLog;
	}

}
