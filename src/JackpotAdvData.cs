/*
 * Holds one jackpot prize row: an ID, a name, a rank and ten fixed item slots, each pairing an
 * item ID string with an amount. ParseData fills every field from a SimpleJSON node by key name,
 * and ToString flattens them into a single log line. The class has no JSON writer, so it is only
 * filled from a node and never written back to one.
 */
using System;
using SimpleJSON;

[Serializable]
public class JackpotAdvData
{
    public string ID;

    public string Name;

    // int
    public int Rank;
    public string Item1;
    public int Item1Amount;

    public string Item2;
    public int Item2Amount;
    
    public string Item3;
    public int Item3Amount;

    public string Item4;
    public int Item4Amount;

    public string Item5;
    public int Item5Amount;

    public string Item6;
    public int Item6Amount;

    public string Item7;
    public int Item7Amount;

    public string Item8;
    public int Item8Amount;

    public string Item9;
    public int Item9Amount;

    public string Item10;
    public int Item10Amount;

    public JackpotAdvData()
    {
    }

    /// <summary>
    /// Each slot is read on its own, so a row that defines fewer than ten items does not fail. Its
    /// later slots get an empty ID and a zero amount, so an empty ItemN marks a slot the row did
    /// not fill.
    /// </summary>
    public void ParseData(SimpleJSON.JSONNode node)
    {
        ID = node["ID"].Value;
        Name = node["Name"].Value;

        // Rank is parsed as an int, so a blank or non-numeric cell yields 0.
        Rank = node["Rank"].AsInt;
        Item1 = node["Item1"].Value;
		Item1Amount = node["Item1Amount"].AsInt;

        Item2 = node["Item2"].Value;
		Item2Amount = node["Item2Amount"].AsInt;

        Item3 = node["Item3"].Value;
		Item3Amount = node["Item3Amount"].AsInt;

        Item4 = node["Item4"].Value;
		Item4Amount = node["Item4Amount"].AsInt;

        Item5 = node["Item5"].Value;
		Item5Amount = node["Item5Amount"].AsInt;

        Item6 = node["Item6"].Value;
		Item6Amount = node["Item6Amount"].AsInt;

        Item7 = node["Item7"].Value;
		Item7Amount = node["Item7Amount"].AsInt;

        Item8 = node["Item8"].Value;
		Item8Amount = node["Item8Amount"].AsInt;

        Item9 = node["Item9"].Value;
		Item9Amount = node["Item9Amount"].AsInt;

        Item10 = node["Item10"].Value;
		Item10Amount = node["Item10Amount"].AsInt;
    }

    public override string ToString()
    {
        string result = "ID=" + ID + " Name=" + Name +
            " Rank=" + Rank + " Item1=" + Item1 + " Item1Amount=" + Item1Amount +
            " Item2=" + Item2 + " Item2Amount=" + Item2Amount +
            " Item3=" + Item3 + " Item3Amount=" + Item3Amount +
            " Item4=" + Item4 + " Item4Amount=" + Item4Amount +
            " Item5=" + Item5 + " Item5Amount=" + Item5Amount +
            " Item6=" + Item6 + " Item6Amount=" + Item6Amount +
            " Item7=" + Item7 + " Item7Amount=" + Item7Amount +
            " Item8=" + Item8 + " Item8Amount=" + Item8Amount +
            " Item9=" + Item9 + " Item9Amount=" + Item9Amount +
            " Item10=" + Item10 + " Item10Amount=" + Item10Amount;
		return result;
    }
}
