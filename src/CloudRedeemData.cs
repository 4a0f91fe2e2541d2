/*
 * Holds one cloud redeem code as parsed from JSON. ParseData fills every field from the matching
 * node key. IDs, the account, the dates, the command and the item IDs come in as strings; every
 * type code, version code and amount comes in as an int. The values stay raw: the dates remain
 * text and the type codes remain plain ints, with no cast to their enums or date parsing here.
 * Item slots pair by number, Item1 with Item1Amount and so on.
 */
using SimpleJSON;

/// <summary>
/// 云端兑换码数据
/// A redeem code from the cloud parameters. LaunchType 1 limits it to the account LaunchAccount;
/// VersionType/StartType/EndType are RedeemVersionTypes values checked against VersionCode,
/// StartDate and EndDate (yyyy-MM-dd); RewardType is a RedeemRewardTypes value: Gift gives the
/// items Item1..Item6, Command runs Command.
/// </summary>
[System.Serializable]
public class CloudRedeemData
{
    public string ID = string.Empty;
    public int LaunchType;
    public string LaunchAccount = string.Empty;
    public int VersionType;
    public int VersionCode;
    public int StartType;
    public string StartDate = string.Empty;
    public int EndType;
    public string EndDate = string.Empty;
    public int RewardType;
    public string Command = string.Empty;

    public string Item1 = string.Empty;
    public int Item1Amount;
    public string Item2 = string.Empty;
    public int Item2Amount;
    public string Item3 = string.Empty;
    public int Item3Amount;
    public string Item4 = string.Empty;
    public int Item4Amount;
    public string Item5 = string.Empty;
    public int Item5Amount;
    public string Item6 = string.Empty;
    public int Item6Amount;

    public CloudRedeemData()
    {
    }

    /// <summary>
    /// Each field is read on its own, so the order of these lines has no effect. Every field is
    /// overwritten on each call, including the item slots when RewardType selects Command.
    /// </summary>
    public void ParseData(JSONNode node)
    {
        ID = node["ID"].Value;
        LaunchType = node["LaunchType"].AsInt;
        LaunchAccount = node["LaunchAccount"].Value;
        VersionType = node["VersionType"].AsInt;
        VersionCode = node["VersionCode"].AsInt;
        StartType = node["StartType"].AsInt;
        StartDate = node["StartDate"].Value;
        EndType = node["EndType"].AsInt;
        EndDate = node["EndDate"].Value;
        RewardType = node["RewardType"].AsInt;
        Command = node["Command"].Value;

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
    }

    /// <summary>
    /// Logs the codes and the command but not the account, version code, dates or items.
    /// </summary>
    public override string ToString()
    {
        return "ID=" + ID + " LaunchType=" + LaunchType + " VersionType=" + VersionType +
            " StartType=" + StartType + " EndType=" + EndType + " RewardType=" + RewardType + " Command=" + Command;
    }
}
