/*
 * Holds one speaker entry, an ID, sprite name and display name, filled from a JSON node by
 * ParseData and printed by ToString for logs.
 */
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class SpeakerData {
    public string SpeakerID = string.Empty;
    public string Sprite = string.Empty;
    public string Name = string.Empty;

	public SpeakerData () {
	}

	public void ParseData(JSONNode node)
	{
		SpeakerID = node ["SpeakerID"].Value;
		Sprite = node ["Sprite"].Value;
		Name = node ["Name"].Value;
	}

	public override string ToString ()
	{
		string strLog = "SpeakerID=" + SpeakerID +
            " Sprite=" + Sprite +
            " Name=" + Name;
		return strLog;
	}
}
