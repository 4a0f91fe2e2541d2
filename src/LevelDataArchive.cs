/*
 * Holds one player's progress record for one level: pass and unlock flags, the best star count,
 * and a rake counter with the day it was last reset. CreateArchive starts a fresh record from a
 * LevelData, and ResetRake clears the counter and restamps the day. JsonNode and ParseData save
 * and restore the same six keys.
 */
using System;
using SimpleJSON;

// 某个关卡的个人攻破档案, 指示关卡是否已攻破等状态
[Serializable]
public class LevelDataArchive
{
    public string ID = string.Empty;
    public bool Pass = false;
    public bool UnLock = false;
    public int MaxStar = 0;


    // 次数
    public int RakeCount = 0;

    public string RakeTime = "2016-01-01";
    

    public LevelDataArchive()
    {
    }

    public SimpleJSON.JSONNode JsonNode()
    {
        JSONClass node = new JSONClass();
        node["ID"] = ID;
        // bool.ToString writes "True" or "False", which SimpleJSON's AsBool reads back in
        // ParseData.
        node["Pass"] = Pass.ToString();
        node["UnLock"] = UnLock.ToString();
        node["MaxStar"] = MaxStar.ToString();
        node["RakeCount"] = RakeCount.ToString();
        node["RakeTime"] = RakeTime;
		return node;
    }

    public void ParseData(SimpleJSON.JSONNode node)
    {
        ID = node["ID"].Value;
        Pass = node["Pass"].AsBool;
        UnLock = node["UnLock"].AsBool;
        MaxStar = node["MaxStar"].AsInt;
        RakeCount = node["RakeCount"].AsInt;
        RakeTime = node["RakeTime"].Value;
    }

    public void CreateArchive(LevelData levelData)
    {
        ID = levelData.ID;
        Pass = false;
        UnLock = false;
        MaxStar = 0;
        RakeCount = 0;
        // RakeTime is stored as a yyyy-MM-dd string taken from DataCenter.PhoneTime(), whereas
        // ResetRake stamps it from DataCenter.instance.PhoneCachedNetTime.
        RakeTime = DataCenter.PhoneTime().ToString("yyyy-MM-dd");
    }

    public void ResetRake()
    {
        RakeCount = 0;
        RakeTime = DataCenter.instance.PhoneCachedNetTime.ToString("yyyy-MM-dd");
    }

    public override string ToString()
    {
        string result = "ID=" + ID +
            " Pass=" + Pass +
            " UnLock=" + UnLock +
            " MaxStar=" + MaxStar +
            " RakeCount=" + RakeCount +
            " RakeTime=" + RakeTime;
		return result;
    }
}
