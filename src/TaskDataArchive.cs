/*
 * Tracks progress on one task: a counter, two status flags and the date the record was started.
 * CreateArchive seeds a record from a TaskData, and JsonNode and ParseData round-trip it through
 * JSON. IsExpired measures the record's age against a day limit that the caller supplies.
 */
using System;
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class TaskDataArchive
{
    public string ID = string.Empty;
    public string SubID = string.Empty;
    public int Amount = 0;
    public bool IsDraw = false;
    public bool IsCompeleted = false;
    public string Time = string.Empty;

    public JSONNode JsonNode()
    {
        // Numbers and flags are written as their ToString text, so ParseData has to read them back
        // with AsInt and AsBool.
        var node = new JSONClass();
        node["ID"] = (JSONNode)ID;
        node["SubID"] = (JSONNode)SubID;
        node["Amount"] = (JSONNode)Amount.ToString();
        node["IsDraw"] = (JSONNode)IsDraw.ToString();
        node["IsCompeleted"] = (JSONNode)IsCompeleted.ToString();
        node["Time"] = (JSONNode)Time;

        return node;
    }

    public void ParseData(JSONNode node)
    {
        ID = node["ID"].Value;
        SubID = node["SubID"].Value;
        Amount = node["Amount"].AsInt;
        IsDraw = node["IsDraw"].AsBool;
        IsCompeleted = node["IsCompeleted"].AsBool;
        Time = node["Time"].Value;
    }

    public void CreateArchive(TaskData taskData)
    {
        ID = taskData.ID;
        SubID = taskData.SubID;
        // The counter starts at zero with both flags cleared, the same state that ResetTask
        // produces.
        Amount = 0;
        IsDraw = false;
        IsCompeleted = false;
        //该任务生成的时间
        Time = DataCenter.PhoneTime().ToString("yyyy-MM-dd");
    }

    //任务是否已过期
    public bool IsExpired(DateTime now, int expireDay)
    {
        // Time holds only a date in "yyyy-MM-dd" form, so createTime is midnight of that day.
        // DateTime.Parse throws if Time is empty or malformed.
        DateTime createTime = DateTime.Parse(Time);
        var delta = now.Subtract(createTime);
        var diffDays = delta.TotalDays;
        // Example: if now is noon on the day after creation, diffDays is 1.5, so the task counts
        // as expired with expireDay 1. At 23:00 on the creation day, diffDays is about 0.96, so
        // the task is not expired.
        if(diffDays >= expireDay)
        {
            return true;
        }
        return false;
    }

    //重置任务
    //用于成就和永久任务
    public void ResetTask(string todayDateTime)
    {
        // Unlike CreateArchive, the caller supplies the date string here, and it must still parse
        // in IsExpired.
        Amount = 0;
        IsDraw = false;
        IsCompeleted = false;
        Time = todayDateTime;
    }

    //logging helper function
    public override string ToString()
    {
        var str = "ID=" + ID +
               " SubID=" + SubID +
               " Amount=" + Amount +
               " IsDraw=" + IsDraw +
               " IsCompeleted=" + IsCompeleted +
               " Time=" + Time;

        return str;
    }
}
