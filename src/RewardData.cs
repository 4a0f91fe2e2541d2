/*
 * Pairs a goods ID with an amount; the CreateData overloads fill it by copying, from plain values,
 * from redeem config or by parsing text.
 */
using System;
using UnityEngine;
using SimpleJSON;
using DG.Tweening;

[System.Serializable]
public class RewardData
{
	public string goodsID = string.Empty;
	public int amount;
	
	public RewardData()
	{
	}
	
	public void CreateData(RewardData otherReward){
		goodsID = otherReward.goodsID;
		amount = otherReward.amount;
	}
	
	public void CreateData(string goods, int amount){
		goodsID = goods;
		this.amount = amount;
	}
	
	/// <summary>
	/// Expects "id:amount": "X:100" sets goodsID to X and amount to 100. Fewer than two parts
	/// returns false and leaves both fields unchanged, and extra parts are ignored.
	/// </summary>
	public bool CreateData(string redeemString){
		string[] datas = redeemString.Split(':');
		if(datas.Length<2){
			return false;
		}
		goodsID = datas[0];
		amount = int.Parse(datas[1]);
		return true;
	}
	
	public void CreateData(RedeemData redeemData){
		goodsID = redeemData.RewardType;
		amount = redeemData.Amount;
	}
	
	
	public override string ToString ()
    {
        string msg = " goodsID="+goodsID+ " amount="+amount;
        return msg;
    }
}
