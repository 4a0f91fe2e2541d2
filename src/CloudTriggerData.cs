/*
 * Holds one record of the cloud trigger list and answers feature checks against it. ParseData
 * copies the JSON node into the fields, strings through Value and numbers through AsInt. The query
 * methods then read those fields without changing them. They turn an int switch into a bool, match
 * a game version code against VersionCode, look a level up in the dash-separated FailLevels list,
 * or fall back to a given value when a string is empty. IsEnableVersion tests only this one
 * record; choosing between records by ChannelID is not done here.
 */
using SimpleJSON;

/// <summary>
/// 云参数（触发器）数据
/// One record of the cloud trigger list, chosen by ChannelID (or "ALL") and by the game's version
/// code. It switches pay type, posters, buttons and texts; a new instance (no cloud data) keeps
/// every switch off except the choose-card panel, and shows no posters.
/// </summary>
[System.Serializable]
public class CloudTriggerData
{
    // 渠道ID，ALL为默认渠道
    public string ChannelID = string.Empty;
    // 版本匹配（RedeemVersionTypes）
    public int VersionType;
    /// <summary>
    /// Compared with the game's version code in the way VersionType selects. It is ignored when
    /// VersionType is AllValid or any unlisted value.
    /// </summary>
    public int VersionCode;

    // 结算操作码：1限时，2永久
    public int OpCode;
    // 计费类型：0运营商，其他第三方
    public int PayType;
    // 最新版本号，高于当前版本时提示更新
    public int LatestVersionCode;
    // 1显示QQ群，否则显示电话
    public int QQun;
    // 英雄武器手指：0关闭，1购买，2确定，3领取
    public int HeroWeaponFinger;
    // 过关翻牌
    public int ChooseCard = 1;
    // 神秘之地及其强制支付
    public int Mystical;
    /// <summary>
    /// Read only by IsEnableMysticalForcePay, which does not look at Mystical, so the two switches
    /// are tested separately.
    /// </summary>
    public int MysticalForcePay;
    // 第三方礼包开关
    public int PT;
    /// <summary>
    /// Deluxe and Senior, like PT, count as on for any value above zero.
    /// </summary>
    public int Deluxe;
    public int Senior;

    // 软引导关闭关卡ID，空则用界面设定
    public string CloseLevelID = string.Empty;
    // 弹出失败海报的关卡，以'-'分隔，如"3-5-8"
    public string FailLevels = string.Empty;

    // 按钮文字，空则用默认文字
    public string BtnTextNormal = string.Empty;
    /// <summary>
    /// Of the four button texts only BtnTextHotSellBuy has a fallback in this class
    /// (GetBtnTextHotSellBuy); the others are kept exactly as parsed.
    /// </summary>
    public string BtnTextCommercial = string.Empty;
    public string BtnTextMislead = string.Empty;
    public string BtnTextHotSellBuy = string.Empty;

    // 海报皮肤（PosterSkins）
    public int PayID3_Diamod2580_Skin;
    /// <summary>
    /// Kept as the raw ints from the node; nothing here casts them to PosterSkins or checks their
    /// range.
    /// </summary>
    public int PayID4_Diamod4350_Skin;
    public int PayID6_Coin288888_Skin;
    public int PayID7_MonthCard_Skin;
    public int PayID8_OneKeyReward_Skin;
    public int PayID10_Newbie_Skin;
    public int PayID11_Super_Skin;
    public int PayID12_Supply_Skin;
    public int PayID13_SWeapon_Skin;
    public int PayID14_SMerc_Skin;

    // 海报组顺序，以'-'分隔的海报序号，如"1-4-10"
    public string S1_Main_GameStart_Order = string.Empty;
    /// <summary>
    /// Each order string is stored as parsed; this class does not split or check it.
    /// </summary>
    public string S2_Main_BattleBack_Order = string.Empty;
    public string S3_Shop_Enter_Order = string.Empty;
    public string S4_Warehouse_Enter_Order = string.Empty;
    public string S5_Team_Enter_Order = string.Empty;
    public string S6_BuyDiamond_Enter_Coin_Order = string.Empty;
    public string S6_BuyDiamond_Enter_Diamond_Order = string.Empty;
    public string S7_FlipCard_Enter_Order = string.Empty;
    public string S8_LevelSelect_Enter_Order = string.Empty;
    public string S10_Battle_NoProp_Order = string.Empty;
    public string S11_Uncharted_Enter_Order = string.Empty;
    public string S12_Dungeon_Enter_Order = string.Empty;
    public string S13_GameOver_Lose_Order = string.Empty;
    public string S14_GameReady_PowerLack_Order = string.Empty;
    public string S20_LevelSelect_Mystical_Order = string.Empty;
    public string S21_No_Coin_Order = string.Empty;
    public string S22_No_Diamond_Order = string.Empty;
    public string S50_PayID3_Diamod2580_Order = string.Empty;
    public string S51_PayID4_Diamod4350_Order = string.Empty;
    public string S52_PayID6_Coin288888_Order = string.Empty;
    public string S53_PayID7_MonthCard_Order = string.Empty;
    public string S54_PayID10_Newbie_Order = string.Empty;
    public string S55_PayID11_Super_Order = string.Empty;
    public string S56_PayID12_Supply_Order = string.Empty;
    public string S57_PayID13_SWeapon_Order = string.Empty;
    public string S58_PayID14_SMerc_Order = string.Empty;
    public string S59_PayID16_PT_Order = string.Empty;
    public string S60_PayID17_Deluxe_Order = string.Empty;
    public string S61_PayID18_Senior_Order = string.Empty;

    /// <summary>
    /// The field initializers give the state of an instance that was never parsed: ChooseCard is 1,
    /// every other number is 0 and every string is empty.
    /// </summary>
    public CloudTriggerData()
    {
    }

    /// <summary>
    /// Overwrites every field, ChooseCard included, so after parsing the default of 1 is gone and
    /// the choose-card panel follows the node's value.
    /// </summary>
    public void ParseData(JSONNode node)
    {
        ChannelID = node["ChannelID"].Value;
        CloseLevelID = node["CloseLevelID"].Value;
        FailLevels = node["FailLevels"].Value;
        BtnTextNormal = node["BtnTextNormal"].Value;
        BtnTextCommercial = node["BtnTextCommercial"].Value;
        BtnTextMislead = node["BtnTextMislead"].Value;
        BtnTextHotSellBuy = node["BtnTextHotSellBuy"].Value;
        VersionType = node["VersionType"].AsInt;
        VersionCode = node["VersionCode"].AsInt;
        OpCode = node["OpCode"].AsInt;
        PayType = node["PayType"].AsInt;
        LatestVersionCode = node["LatestVersionCode"].AsInt;
        QQun = node["QQun"].AsInt;
        HeroWeaponFinger = node["HeroWeaponFinger"].AsInt;
        ChooseCard = node["ChooseCard"].AsInt;
        Mystical = node["Mystical"].AsInt;
        MysticalForcePay = node["MysticalForcePay"].AsInt;
        PT = node["PT"].AsInt;
        Deluxe = node["Deluxe"].AsInt;
        Senior = node["Senior"].AsInt;

        PayID3_Diamod2580_Skin = node["PayID3_Diamod2580_Skin"].AsInt;
        PayID4_Diamod4350_Skin = node["PayID4_Diamod4350_Skin"].AsInt;
        PayID6_Coin288888_Skin = node["PayID6_Coin288888_Skin"].AsInt;
        PayID7_MonthCard_Skin = node["PayID7_MonthCard_Skin"].AsInt;
        PayID8_OneKeyReward_Skin = node["PayID8_OneKeyReward_Skin"].AsInt;
        PayID10_Newbie_Skin = node["PayID10_Newbie_Skin"].AsInt;
        PayID11_Super_Skin = node["PayID11_Super_Skin"].AsInt;
        PayID12_Supply_Skin = node["PayID12_Supply_Skin"].AsInt;
        PayID13_SWeapon_Skin = node["PayID13_SWeapon_Skin"].AsInt;
        PayID14_SMerc_Skin = node["PayID14_SMerc_Skin"].AsInt;

        S1_Main_GameStart_Order = node["S1_Main_GameStart_Order"].Value;
        S2_Main_BattleBack_Order = node["S2_Main_BattleBack_Order"].Value;
        S3_Shop_Enter_Order = node["S3_Shop_Enter_Order"].Value;
        S4_Warehouse_Enter_Order = node["S4_Warehouse_Enter_Order"].Value;
        S5_Team_Enter_Order = node["S5_Team_Enter_Order"].Value;
        S6_BuyDiamond_Enter_Coin_Order = node["S6_BuyDiamond_Enter_Coin_Order"].Value;
        S6_BuyDiamond_Enter_Diamond_Order = node["S6_BuyDiamond_Enter_Diamond_Order"].Value;
        S7_FlipCard_Enter_Order = node["S7_FlipCard_Enter_Order"].Value;
        S8_LevelSelect_Enter_Order = node["S8_LevelSelect_Enter_Order"].Value;
        S10_Battle_NoProp_Order = node["S10_Battle_NoProp_Order"].Value;
        S11_Uncharted_Enter_Order = node["S11_Uncharted_Enter_Order"].Value;
        S12_Dungeon_Enter_Order = node["S12_Dungeon_Enter_Order"].Value;
        S13_GameOver_Lose_Order = node["S13_GameOver_Lose_Order"].Value;
        S14_GameReady_PowerLack_Order = node["S14_GameReady_PowerLack_Order"].Value;
        S20_LevelSelect_Mystical_Order = node["S20_LevelSelect_Mystical_Order"].Value;
        S21_No_Coin_Order = node["S21_No_Coin_Order"].Value;
        S22_No_Diamond_Order = node["S22_No_Diamond_Order"].Value;
        S50_PayID3_Diamod2580_Order = node["S50_PayID3_Diamod2580_Order"].Value;
        S51_PayID4_Diamod4350_Order = node["S51_PayID4_Diamod4350_Order"].Value;
        S52_PayID6_Coin288888_Order = node["S52_PayID6_Coin288888_Order"].Value;
        S53_PayID7_MonthCard_Order = node["S53_PayID7_MonthCard_Order"].Value;
        S54_PayID10_Newbie_Order = node["S54_PayID10_Newbie_Order"].Value;
        S55_PayID11_Super_Order = node["S55_PayID11_Super_Order"].Value;
        S56_PayID12_Supply_Order = node["S56_PayID12_Supply_Order"].Value;
        S57_PayID13_SWeapon_Order = node["S57_PayID13_SWeapon_Order"].Value;
        S58_PayID14_SMerc_Order = node["S58_PayID14_SMerc_Order"].Value;
        S59_PayID16_PT_Order = node["S59_PayID16_PT_Order"].Value;
        S60_PayID17_Deluxe_Order = node["S60_PayID17_Deluxe_Order"].Value;
        S61_PayID18_Senior_Order = node["S61_PayID18_Senior_Order"].Value;
    }

    // 版本是否匹配
    public bool IsEnableVersion(int gameVersionCode)
    {
        // Casts the raw int to RedeemVersionTypes. Example with VersionCode 20 and a game version
        // of 25: SpecialValid gives false (25 != 20) and ApkGreateEqual gives true (25 >= 20).
        // AllValid, or any int that is not a listed value, falls to default and gives true.
        switch ((RedeemVersionTypes)VersionType)
        {
            case RedeemVersionTypes.SpecialValid:
                return gameVersionCode == VersionCode;
            case RedeemVersionTypes.ApkGreateEqual:
                return gameVersionCode >= VersionCode;
            case RedeemVersionTypes.AllValid:
            default:
                return true;
        }
    }

    public bool IsVersionCodeTipEnable(int gameVersionCode)
    {
        // The comparison is strictly greater. With LatestVersionCode 30, a game at 29 gets the tip
        // and one at 30 does not. An unset LatestVersionCode of 0 gives no tip for any positive
        // game version.
        return LatestVersionCode > gameVersionCode;
    }

    public bool IsQQunEnable()
    {
        // Only the exact value 1 counts; 2 or any other value is treated as off.
        return QQun == 1;
    }

    public bool IsEnableHeroWeaponFinger()
    {
        // Any value above zero enables the finger, so 1, 2 and 3 all give true and are not told
        // apart here; 0 or a negative value disables it.
        return HeroWeaponFinger > 0;
    }

    public bool IsChooseCardEnable()
    {
        return ChooseCard > 0;
    }

    public bool IsEnableMystical()
    {
        return Mystical > 0;
    }

    public bool IsEnableMysticalForcePay()
    {
        return MysticalForcePay > 0;
    }

    public bool IsEnablePT()
    {
        return PT > 0;
    }

    public bool IsEnableDeluxe()
    {
        return Deluxe > 0;
    }

    public bool IsEnableSenior()
    {
        return Senior > 0;
    }

    // 该关卡失败时是否弹出海报
    public bool IsEnableFailLevel(int level)
    {
        // An empty list means no level shows the fail poster.
        if (FailLevels.IsEmptyString())
        {
            return false;
        }
        // Matches whole tokens as text. With "3-5-8", level 5 gives "5" and matches. Level 15
        // matches nothing, because "15" equals no token even though it ends in 5. A token with
        // spaces or a leading zero, such as "05", never matches.
        string[] levels = FailLevels.Split('-');
        for (int i = 0; i < levels.Length; i++)
        {
            if (levels[i] == level.ToString())
            {
                return true;
            }
        }
        return false;
    }

    // 软引导在此关卡解锁后关闭；云端未设定时用界面设定的关卡
    public string QueryCloseLevelID(string levelID)
    {
        // Example: with CloseLevelID empty and levelID "12" this returns "12"; with CloseLevelID
        // "7" it returns "7" whatever levelID is.
        if (CloseLevelID.IsEmptyString())
        {
            return levelID;
        }
        return CloseLevelID;
    }

    public string GetBtnTextHotSellBuy()
    {
        if (BtnTextHotSellBuy.IsEmptyString())
        {
            // Falls back to a fixed built-in text when the cloud gives none.
            return "购买";
        }
        return BtnTextHotSellBuy;
    }

    public override string ToString()
    {
        // Logs only the channel, the version match and the pay fields, not the switches, texts or
        // posters.
        return "ChannelID=" + ChannelID + " VersionType=" + VersionType + " VersionCode=" + VersionCode +
            " OpCode=" + OpCode + " PayType=" + PayType;
    }
}
