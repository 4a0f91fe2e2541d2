/*
 * Describes a random box from config whose GoodsID lists candidate item IDs. OpenBox picks one of
 * them at random into OpenedGoodsID, and QueryName gives a display label from BoxType.
 */
using System;
using UnityEngine;
using SimpleJSON;
using DG.Tweening;
using System.Collections.Generic;

[System.Serializable]
public class RandomBoxData
{
	public string ID;
	public int BoxType = 1; // 1.Weapon Fragment 2.Weapon Material 3.Merc Equip Material
	public int Star = 1;	// 1 star 2 star 3 star 4 star 5 star
	public string Sprite;
	public string GoodsID;
	public int Amount;
	
	public List<string> propIDs;
	
	public string OpenedGoodsID;
	
	public RandomBoxData()
	{
	}
	
	public void ParseData(JSONNode node)
	{
		ID = node["ID"].Value;
		BoxType = node["BoxType"].AsInt;
		Star = node["Star"].AsInt;
		Sprite = node["Sprite"].Value;
		GoodsID = node["GoodsID"].Value;
		Amount = node["Amount"].AsInt;
		
		// IDs are separated by '-', so "A-B-C" gives three candidates; ParseData must run before
		// OpenBox, which reads this list.
		string[] datas = GoodsID.Split('-');
		propIDs = new List<string>(datas);
	}
	
	public void OpenBox(){
		OpenedGoodsID = RadomItemID();
	}
	
	private string RadomItemID(){
		if(propIDs.Count == 0){
			Debug.Log("随机道具箱不能为空！"+ID);
			return string.Empty;
		}
		// Range with int bounds excludes the upper bound, so with 3 IDs the index is 0, 1 or 2,
		// each equally likely.
		int index = UnityEngine.Random.Range(0, propIDs.Count);
		return propIDs[index];
	}
	
	public string QueryName(){
		// Any BoxType other than 1, 2 or 3 keeps this default label.
		string name = "随机碎片";
		switch(BoxType){
		case 1:	// 随机武器碎片
			name = "随机武器碎片";
			break;
		case 2:
			name = "随机武器材料";
			break;
		case 3:
			name = "随机装备材料";
			break;
		}
		return name;
	}
	
    public override string ToString ()
    {
        string msg = "ID=" + ID + " BoxType=" + BoxType + " Star=" + Star + " Sprite=" + Sprite + " GoodsID=" + GoodsID
			+" Amount="+Amount;
        return msg;
    }
}
