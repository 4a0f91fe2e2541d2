using SimpleJSON;

/// <summary>
/// 剧情对话存档
/// Saved state of one level's dialogue; IsDone marks that it was already played.
/// </summary>
[System.Serializable]
public class DailogueDataArchive
{
    public string ID = string.Empty;
    public bool IsDone = false;

    public DailogueDataArchive()
    {
    }

    public JSONNode JsonNode()
    {
        JSONClass data = new JSONClass();
        data["ID"] = ID;
        data["IsDone"] = IsDone.ToString();
        return data;
    }

    public void ParseData(JSONNode node)
    {
        ID = node["ID"].Value;
        IsDone = node["IsDone"].AsBool;
    }

    // 根据配置数据生成，新存档未播放
    public void CreateArchive(DailogueData dailogueData)
    {
        ID = dailogueData.ID;
        IsDone = false;
    }

    public override string ToString()
    {
        return "ID=" + ID + " IsDone=" + IsDone;
    }
}
