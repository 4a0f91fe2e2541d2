/*
 * Persists one player's VIP state: level, total recharge, today's usage counters and which level
 * rewards have been drawn. Drawn levels live in a private list and travel through JSON as the
 * comma-separated DrawLevel string. JsonNode rebuilds that string and ParseData parses it back.
 * TryLevelUp raises the level from Recharge using DataCenter's per-level prices.
 */
using System.Collections.Generic;

[System.Serializable]
public class VipDataArchive {

    public int Level = 0;
    public int Recharge = 0;

    //Daily
    public int TodayBuyEnergy;
    public int TodayRakeCard;
    public int TodayRevive1;
    public int TodayRevive2;

    //Reward
    public string DrawLevel = string.Empty;
    /// <summary>
    /// This list is the source of truth for drawn rewards; DrawLevel is only its serialized form.
    /// </summary>
    private List<int> drawLevels = new List<int>();

    public VipDataArchive()
    {

    }

    public SimpleJSON.JSONNode JsonNode()
    {
        SimpleJSON.JSONClass jsonClass = new SimpleJSON.JSONClass();

        jsonClass["Level"] = Level.ToString();
        jsonClass["Recharge"] = Recharge.ToString();

        // Rebuilds DrawLevel from the list: [1, 3, 5] becomes "1,3,5" and an empty list gives an
        // empty string. This also overwrites the public field.
        DrawLevel = string.Empty;
        for (int i = 0; i < drawLevels.Count; i++)
        {
            if (i == 0)
            {
                DrawLevel += drawLevels[i];
            }
            else
            {
                DrawLevel += "," + drawLevels[i];
            }
        }
        jsonClass["DrawLevel"] = DrawLevel;

        jsonClass["TodayBuyEnergy"] = TodayBuyEnergy.ToString();
        jsonClass["TodayRakeCard"] = TodayRakeCard.ToString();
        jsonClass["TodayRevive1"] = TodayRevive1.ToString();
        jsonClass["TodayRevive2"] = TodayRevive2.ToString();

        return jsonClass;
    }

    public void ParseData(SimpleJSON.JSONNode node)
    {
        Level = node["Level"].AsInt;
        Recharge = node["Recharge"].AsInt;

        DrawLevel = node["DrawLevel"].Value;

        TodayBuyEnergy = node["TodayBuyEnergy"].AsInt;
        TodayRakeCard = node["TodayRakeCard"].AsInt;
        TodayRevive1 = node["TodayRevive1"].AsInt;
        TodayRevive2 = node["TodayRevive2"].AsInt;

        // An item is skipped when IsEmptyString holds or int.TryParse fails, so "2,,x,4" yields
        // [2, 4].
        drawLevels.Clear();
        if (!DrawLevel.IsEmptyString())
        {
            string[] items = DrawLevel.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                int level = 0;
                if (!items[i].IsEmptyString() && int.TryParse(items[i], out level))
                {
                    drawLevels.Add(level);
                }
            }
        }
    }

    /// <summary>
    /// Clears only the daily counters; level, recharge and drawn rewards are kept.
    /// </summary>
    public void ResetDaily()
    {
        TodayBuyEnergy = 0;
        TodayRakeCard = 0;
        TodayRevive1 = 0;
        TodayRevive2 = 0;
    }

    /// <summary>
    /// 根据充值总额，尝试提升VIP等级
    /// </summary>
    /// <returns></returns>
    public bool TryLevelUp()
    {
        // Walks upward while each next level exists and its Price is within Recharge, then steps
        // back one to the last level that passed. Example: Level 2 with Recharge 500, level 3
        // priced at 300 and level 4 at 600 ends at Level 3 and returns true. Several levels can be
        // gained at once, and the level is never lowered.
        int prevLevel = this.Level;
        int nextLevel = prevLevel + 1;
        while(TryLevelUp(nextLevel))
        {
            nextLevel++;
        }
        nextLevel -= 1;

        if (prevLevel != nextLevel)
        {
            this.Level = nextLevel;
            return true;
        }
        return false;
    }

    bool TryLevelUp(int nextLevel)
    {
        VipData nextVipData = DataCenter.instance.GetVipData(nextLevel);
        if(nextVipData != null)
        {
            if(nextVipData.Price <= this.Recharge)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsRewardDrawDone(int level)
    {
        for (int i = 0; i < drawLevels.Count; i++)
        {
            if (drawLevels[i] == level)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A level already drawn is not added again, so repeated calls leave one entry.
    /// </summary>
    public void DrawReward(int level)
    {
        if (IsRewardDrawDone(level))
        {
            return;
        }
        drawLevels.Add(level);
    }

    public override string ToString()
    {
        string str = "Level=" + Level + " Recharge=" + Recharge + " DrawLevel=" + DrawLevel + " TodayBuyEnergy=" + TodayBuyEnergy + " TodayRakeCard=" + TodayRakeCard + " TodayRevive1=" + TodayRevive1 + " TodayRevive2=" + TodayRevive2;
        return str;
    }
}
