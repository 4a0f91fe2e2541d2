/*
 * Keeps a per-day record keyed by week and day, along with whether the draw has been done and the
 * draw time as text. CreateArchive resets it from a DailyData config entry, and JsonNode and
 * ParseData round-trip it through SimpleJSON. DailyKeyComparer lets DailyKey act as a dictionary
 * key by value rather than by reference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

[System.Serializable]
public class DailyDataArchive
{
    public DailyKey dataKey = new DailyKey();

    public bool IsDrawDone = false;
    public string DrawTime = string.Empty;
    
	public DailyDataArchive(){}


    #region JSON
    //需要存储的数据
    public JSONNode JsonNode()
    {
        JSONClass jsonClass = new JSONClass();
        
        // Every value is written as a string; ParseData reads them back with AsInt, AsBool and
        // Value, so these key names must match the ones read there.
        jsonClass["Week"] = dataKey.Week.ToString();
        jsonClass["Day"] = dataKey.Day.ToString();

        jsonClass["IsDrawDone"] = IsDrawDone.ToString();
        jsonClass["DrawTime"] = DrawTime.ToString();

        return jsonClass;
    }

    //解析数据
    public void ParseData(JSONNode node)
    {
        dataKey.Week = node["Week"].AsInt;
        dataKey.Day = node["Day"].AsInt;

        IsDrawDone = node["IsDrawDone"].AsBool;
        DrawTime    = node["DrawTime"].Value;
    }

    public override string ToString()
    {
        string str = dataKey.ToString();
        str += " IsDrawDone=" + IsDrawDone;
        str += " DrawTime=" + DrawTime;
        return str;
    }
    #endregion


    //根据配置数据来生成
    public void CreateArchive(DailyData configData)
    {
        // Copies the two ints instead of sharing configData.dataKey, so the archive keeps its own
        // key object.
        dataKey.Week = configData.dataKey.Week;
        dataKey.Day = configData.dataKey.Day;

        // A freshly created archive always starts undrawn, with an empty DrawTime.
        IsDrawDone = false;
        DrawTime = string.Empty;
    }


}

//前端key，用于存储的主键值
[System.Serializable]
public class DailyKey
{
    public int Week = 0;
    public int Day = 0;

    
    public DailyKey(){}

    //输出logkey
    public override string ToString()
    {
        string str = "Week="+Week+" Day="+Day;
        return str;
    }

    //主键是否重复
    public bool IsEqual( DailyKey otherKey )
    {
        // A null key counts as not equal rather than throwing.
        if ( otherKey == null)
            return false;

        if ( this.Week == otherKey.Week &&
             this.Day == otherKey.Day )
            return true;

        return false;
    }

}

//自定义容器的主键，该判断有错的话，容器的底层结构中，
//存储的值会出问题！！！
[System.Serializable]
public class DailyKeyComparer : IEqualityComparer<DailyKey> 
{ 
    public int GetHashCode(DailyKey dataKey) 
    {
        // The hash comes from the text "Week Day", so week 3 day 5 hashes "3 5", and keys that
        // Equals matches get the same hash.
        string str = dataKey.Week + " " + dataKey.Day;
        return str.GetHashCode (); 
    }


    public bool Equals(DailyKey dataKey1, DailyKey dataKey2) 
    {
        // Unlike IsEqual, there is no null check here, so a null argument throws.
        if (dataKey1.Week == dataKey2.Week &&
            dataKey1.Day == dataKey2.Day) 
        {
            return true;
        }
        
        return false;
    } 
}
