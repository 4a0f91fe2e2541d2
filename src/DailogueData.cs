/*
 * Holds one level's dialogue lines read from JSON. ParseData copies the ID and the six speaker and
 * content strings from node keys of the same name, each through Value, and overwrites every field
 * on each call. Speaker n belongs with Content n. This class does not skip or check any pair
 * itself.
 */
using SimpleJSON;

/// <summary>
/// 剧情对话设定，ID为关卡ID
/// Intro dialogue of one level (ID is the level ID): up to six speaker/content pairs; a pair with
/// an empty speaker or content is skipped.
/// </summary>
[System.Serializable]
public class DailogueData
{
    public string ID = string.Empty;

    public string SpeakerID1 = string.Empty;
    public string Content1 = string.Empty;
    public string SpeakerID2 = string.Empty;
    public string Content2 = string.Empty;
    public string SpeakerID3 = string.Empty;
    public string Content3 = string.Empty;
    public string SpeakerID4 = string.Empty;
    public string Content4 = string.Empty;
    public string SpeakerID5 = string.Empty;
    public string Content5 = string.Empty;
    public string SpeakerID6 = string.Empty;
    public string Content6 = string.Empty;

    public DailogueData()
    {
    }

    /// <summary>
    /// Each field is read on its own, so the order of these reads has no effect.
    /// </summary>
    public void ParseData(JSONNode node)
    {
        ID = node["ID"].Value;

        SpeakerID1 = node["SpeakerID1"].Value;
        Content1 = node["Content1"].Value;
        SpeakerID2 = node["SpeakerID2"].Value;
        Content2 = node["Content2"].Value;
        SpeakerID3 = node["SpeakerID3"].Value;
        Content3 = node["Content3"].Value;
        SpeakerID4 = node["SpeakerID4"].Value;
        Content4 = node["Content4"].Value;
        SpeakerID5 = node["SpeakerID5"].Value;
        Content5 = node["Content5"].Value;
        SpeakerID6 = node["SpeakerID6"].Value;
        Content6 = node["Content6"].Value;
    }

    public override string ToString()
    {
        // Shows only the first speaker and content pair, not the later five.
        return "ID=" + ID + " SpeakerID1=" + SpeakerID1 + " Content1=" + Content1;
    }
}
