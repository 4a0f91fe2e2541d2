/*
 * Holds a user's channel, contact and progress fields and converts them to and from a SimpleJSON
 * object, with ToString giving a one-line dump for logging. JsonNode and ParseData use the same
 * six keys, so a node written by one can be read back by the other.
 */
using System;
using SimpleJSON;

[Serializable]
public class HttpUserInfoData
{
    public string ChannelID = string.Empty;

    public string QQ = string.Empty;

	public string Phone = string.Empty;

	// int
	public int UserLevel;
	public int StageNum;
	public string TimeStamp;
	
    public HttpUserInfoData()
    {
    }

    public SimpleJSON.JSONNode JsonNode()
    {
        JSONClass node = new JSONClass();
        node["ChannelID"] = ChannelID;
        node["QQ"] = QQ;
		node["Phone"] = Phone;
		// Ints are written as strings, and ParseData turns them back with AsInt, so a missing or
		// non-numeric value reads back as 0.
		node["UserLevel"] = UserLevel.ToString();
		node["StageNum"] = StageNum.ToString();
		node["TimeStamp"] = TimeStamp;
		return node;
    }

    public void ParseData(SimpleJSON.JSONNode node)
    {
        ChannelID = node["ChannelID"].Value;
        QQ = node["QQ"].Value;
		Phone = node["Phone"].Value;
		UserLevel = node["UserLevel"].AsInt;
		StageNum = node["StageNum"].AsInt;
		TimeStamp = node["TimeStamp"];
    }

    public override string ToString()
    {
        string result = "ChannelID=" + ChannelID + " QQ=" + QQ + " Phone=" + Phone + " UserLevel=" + UserLevel + " StageNum=" + StageNum + " TimeStamp=" + TimeStamp;
		return result;
    }
}
