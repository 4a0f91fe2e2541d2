/// <summary>
/// Holds one tutorial step's dialogue: a key made of tutorial ID and step, the portrait sprite,
/// name and text to show, and whether the game pauses. ParseData fills it from a JSON node.
/// </summary>
[System.Serializable]
public class TutorialData
{
    public TutorialKey dataKey = new TutorialKey();
    public string PortaitSprite = "70003";
    public string PortaitName = "艾薇儿";
    public string PortaitContent = string.Empty;
    public bool PauseGame = false;

    public TutorialData()
    {
    }

    /// <summary>
    /// Parses the data.
    /// </summary>
    /// <param name="node">Node.</param>
    public void ParseData(SimpleJSON.JSONNode node)
    {
        // Every field is overwritten from the node, so the initial defaults remain only on objects
        // that are never parsed.
        dataKey.ID = node["ID"].Value;
        dataKey.Step = node["Step"].AsInt;
        PortaitSprite = node["PortaitSprite"].Value;
        PortaitName = node["PortaitName"].Value;
        PortaitContent = node["PortaitContent"].Value;
        PauseGame = node["PauseGame"].AsBool;
    }

    /// <summary>
    /// Ts to string.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        string str = dataKey.ToString() + " PortaitSprite=" + PortaitSprite + " PortaitName=" + PortaitName + " PortaitContent=" + PortaitContent + " PauseGame=" + PauseGame;
        return str;
    }
}
