/*
 * Holds a prop ID and its discount for a hot-sell listing, read from JSON by ParseData and printed
 * by ToString.
 */
using UnityEngine;
using System;
using SimpleJSON;

[Serializable]
public class HotSellData  {
    public string PropID;
    public float Discount;

	public HotSellData(){}

    public void ParseData(SimpleJSON.JSONNode node){
        this.PropID = node["PropID"].Value;
        this.Discount = node["Discount"].AsFloat;
    }

    public override string ToString()
    {
        string str = "PropID=" + PropID + " Discount=" + Discount;
        return str;
    }
}
