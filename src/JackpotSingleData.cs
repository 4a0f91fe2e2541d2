/*
 * Holds a single-item jackpot entry: ParseData reads an ID, a name and one item ID with its amount
 * from a SimpleJSON node, and ToString prints them on one line for logging.
 */
using System;
using SimpleJSON;

[Serializable]
public class JackpotSingleData
{
    public string ID;

    public string Name;

    public string ItemID;

    // int
    public int ItemAmount;

    public JackpotSingleData()
    {
    }

    public void ParseData(SimpleJSON.JSONNode node)
    {
        ID = node["ID"].Value;
        Name = node["Name"].Value;
        ItemID = node["ItemID"].Value;

		ItemAmount = node["ItemAmount"].AsInt;
    }

    public override string ToString()
    {
        string result = "ID=" + ID + " Name=" + Name + " ItemID=" + ItemID + " ItemAmount=" + ItemAmount;
		return result;
    }
}
