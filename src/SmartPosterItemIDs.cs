/// <summary>
/// 海报项目ID / Poster item; each pays one pay ID (SmartPosterItemData).
/// </summary>
public enum SmartPosterItemIDs
{
    PayIDNone_Invalid,  // 无效
    PayIDNone_Free,     // 免费
    PayID3_Diamod2580,
    PayID4_Diamod4350,
    PayID6_Coin288888,
    PayID7_MonthCard,
    PayID10_Newbie,
    PayID11_Super,
    PayID12_Supply,
    PayID13_SWeapon,
    PayID14_SMerc,
    PayID16_PT,
    PayID17_Deluxe,
    PayID18_Senior,
}
