/// <summary>
/// Saved progress for one tutorial: its ID and whether it is completed, written to and read from
/// JSON.
/// </summary>
[System.Serializable]
public class TutorialDataArchive {

    public TutorialEvent TutorialEvent { get; set; }

	public string ID = string.Empty;
    public bool IsCompleted = false;

    public TutorialDataArchive()
    {

    }
    
	public SimpleJSON.JSONNode JsonNode()
	{
		SimpleJSON.JSONClass jsonClass = new SimpleJSON.JSONClass();

		jsonClass["ID"] = ID;
		// The bool is stored as its text form and read back through AsBool in ParseData;
		// TutorialEvent is not saved.
		jsonClass["IsCompleted"] = IsCompleted.ToString();

		return jsonClass;
	}

	public void ParseData(SimpleJSON.JSONNode node)
	{
		ID = node["ID"].Value;
        IsCompleted = node["IsCompleted"].AsBool;
	}

	/// <summary>
	/// 创建收藏中的新手引导存档
    /// </summary>
    /// <param name="tutorialData"></param>
	public void CreateArchive(TutorialData tutorialData)
	{
		// Only the tutorial ID is copied, not the step, and a new archive always starts
		// incomplete.
		ID = tutorialData.dataKey.ID;
        IsCompleted = false;
	}

    public override string ToString()
    {
        string str = "ID=" + ID + " IsCompleted=" + IsCompleted;
        return str;
    }
}
