/*
 * Holds a redeem code's reward from config and a save record of whether that code has been drawn.
 * RedeemData defaults its reward to the coin prop ID. RedeemDataArchive round-trips through
 * JsonNode and ParseData using the same keys.
 */
using System;
using UnityEngine;
using SimpleJSON;
using DG.Tweening;

[System.Serializable]
public class RedeemData
{
	public string Code = string.Empty;
	public string RewardType = PropData.PropIDCoin;
	public int Amount;
	
	public RedeemData()
	{
	}
	
	public void ParseData(JSONNode node)
	{
		Code = node["Code"].Value;
		RewardType = node["RewardType"].Value;
		Amount = node["Amount"].AsInt;
	}
	
	/// <summary>
	/// Sets only the reward; Code keeps its current value, which is empty by default.
	/// </summary>
	public void CreateData(string goodsID, int goodsAmount){
		RewardType = goodsID;
		Amount = goodsAmount;
	}
	
    public override string ToString ()
    {
        string msg = "Code=" + Code + " RewardType="+RewardType+" Amount="+Amount;
        return msg;
    }
}

[System.Serializable]
public class RedeemDataArchive
{
	public string Code = string.Empty;
	public bool IsDrawDone;
	public string DrawTime = string.Empty;
	
	public RedeemDataArchive()
	{
		
	}
	
	public JSONNode JsonNode()
	{
		JSONClass data = new JSONClass();
		data["Code"] = Code;
		// This is stored as text such as "True", and ParseData reads it back with AsBool.
		data["IsDrawDone"] = IsDrawDone.ToString();
		data["DrawTime"] = DrawTime;
		return data;
	}
	
	public void ParseData(JSONNode node)
	{
		Code = node["Code"].Value;
		IsDrawDone = node["IsDrawDone"].AsBool;
		DrawTime =  node["DrawTime"].Value;
	}
	
	public override string ToString ()
    {
        string msg = "Code=" + Code + " IsDrawDone="+ IsDrawDone+ " DrawTime=" + DrawTime;
        return msg;
    }
	
	/// <summary>
	/// Both overloads start an undrawn record: the code is copied, and the draw flag and draw time
	/// are reset.
	/// </summary>
	public void CreateArchive(RedeemData redeemData){
		Code = redeemData.Code;
		IsDrawDone = false;
		DrawTime = string.Empty;
	}
	
	public void CreateArchive(string redeemCode){
		Code = redeemCode;
		IsDrawDone = false;
		DrawTime = string.Empty;
	}
}
