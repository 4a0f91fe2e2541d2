/*
 * Decides whether a smart poster popup may be shown for a given poster set ID. IsPopupEnable sends
 * a few IDs to static checks, which read the previous main panel stack, cloud trigger data and
 * third-party payment support. Every other ID passes by default. A tutorial in progress then
 * vetoes any poster, but only after the per-ID check has already run. The class keeps no state of
 * its own, though the battle-return check writes a timestamp into the player's role data.
 */
using UnityEngine;
/// <summary>
/// 海报弹出检查, is enabled?
/// </summary>

public class PosterPopupChecker
{
    public PosterPopupChecker()
    {
    }

    public bool IsPopupEnable(SmartPosterSetIDs sid)
    {
        // Starting from true means any ID without its own check is allowed, whether it is listed
        // in the switch or not, unless the tutorial rule overrides it.
        bool enable = true;
        switch (sid)
        {
            case SmartPosterSetIDs.S1_Main_GameStart:
                enable = S1_Main_GameStart_Check();
                break;
            case SmartPosterSetIDs.S2_Main_BattleBack:
                enable = S2_Main_BattleBack_Check();
                break;
            case SmartPosterSetIDs.S13_GameOver_Lose:
                enable = S13_GameOver_Lose_Check();
                break;
            case SmartPosterSetIDs.S59_PayID16_PT:
                enable = S59_PayID16_PT_Check();
                break;
            case SmartPosterSetIDs.S60_PayID17_Deluxe:
                enable = S60_PayID17_Deluxe_Check();
                break;
            case SmartPosterSetIDs.S61_PayID18_Senior:
                enable = S61_PayID18_Senior_Check();
                break;
            case SmartPosterSetIDs.S3_Shop_Enter:
            case SmartPosterSetIDs.S4_Warehouse_Enter:
            case SmartPosterSetIDs.S5_Team_Enter:
            case SmartPosterSetIDs.S6_BuyDiamond_Enter_Coin:
            case SmartPosterSetIDs.S6_BuyDiamond_Enter_Diamond:
            case SmartPosterSetIDs.S7_FlipCard_Enter:
            case SmartPosterSetIDs.S8_LevelSelect_Enter:
            case SmartPosterSetIDs.S10_Battle_NoProp:
            case SmartPosterSetIDs.S11_Uncharted_Enter:
            case SmartPosterSetIDs.S12_Dungeon_Enter:
            case SmartPosterSetIDs.S14_GameReady_PowerLack:
            case SmartPosterSetIDs.S20_LevelSelect_Mystical:
            case SmartPosterSetIDs.S21_No_Coin:
            case SmartPosterSetIDs.S22_No_Diamond:
            case SmartPosterSetIDs.S50_PayID3_Diamod2580:
            case SmartPosterSetIDs.S51_PayID4_Diamod4350:
            case SmartPosterSetIDs.S52_PayID6_Coin288888:
            case SmartPosterSetIDs.S53_PayID7_MonthCard:
            case SmartPosterSetIDs.S54_PayID10_Newbie:
            case SmartPosterSetIDs.S55_PayID11_Super:
            case SmartPosterSetIDs.S56_PayID12_Supply:
            case SmartPosterSetIDs.S57_PayID13_SWeapon:
            case SmartPosterSetIDs.S58_PayID14_SMerc:
                // These IDs add no condition here; breaking leaves enable at true.
                break;
        }

        // 正在新手引导中
        var pa = DataCenter.instance.PlayerArchive;
        // This check comes after the switch, so the per-ID check still runs, including the
        // timestamp write in S2_Main_BattleBack_Check, even when the result is then forced to
        // false.
        if (pa.IsTutorialHandling)
        {
            enable = false;
        }

        return enable;
    }

    //---------- 各个海报 ---------------

    // 游戏开始场景 S1_Main_GameStart
    public static bool S1_Main_GameStart_Check()
    {
        var lastStack = DataCenter.prevMainPanelStack;
        // Only a return from the login panel counts; any other previous stack gives false.
        if (lastStack != PanelStack.Login)
        {
            return false;
        }
        return true;
    }

    // 战斗返回主界面
    // S2_Main_BattleBack
    // 保存海报时间戳
    public static bool S2_Main_BattleBack_Check()
    {
        var lastStack = DataCenter.prevMainPanelStack;
        if (lastStack != PanelStack.InBattle)
        {
            return false;
        }
        // This is reached only when the previous stack was InBattle, so each passing call
        // overwrites PosterLastTime with the current DataCenter.SecondsSince() value.
        var sec = DataCenter.SecondsSince();

        var role = DataCenter.instance.PlayerArchive.RoleData;
        role.PosterLastTime = sec;

        return true;
    }

    // S13 游戏失败
    public static bool S13_GameOver_Lose_Check()
    {
        var lv = DataCenter.instance.GetDefaultLevelData();
        var td = CloudUtil.instance.GetDefaultTriggerData();
        // The cloud trigger data decides by level number: losing at level N allows the poster only
        // if N is enabled for fail posters.
        return td.IsEnableFailLevel(lv.Level);
    }

    // S59_PayID16_PT
    public static bool S59_PayID16_PT_Check()
    {
        // Both gates must pass, the cloud flag for this offer and third-party payment support;
        // failing either returns false.
        var td = CloudUtil.instance.GetDefaultTriggerData();
        if (!td.IsEnablePT())
        {
            return false;
        }

        var appUtil = AtomAppUtil.Instance;
        if (!appUtil.GetSupport3rdPay())
        {
            return false;
        }

        return true;
    }

    // S60_PayID17_Deluxe
    public static bool S60_PayID17_Deluxe_Check()
    {
        // Same two-gate pattern as the PT check, using the deluxe flag.
        var td = CloudUtil.instance.GetDefaultTriggerData();
        if (!td.IsEnableDeluxe())
        {
            return false;
        }

        var appUtil = AtomAppUtil.Instance;
        if (!appUtil.GetSupport3rdPay())
        {
            return false;
        }

        return true;
    }

    // S61_PayID18_Senior
    public static bool S61_PayID18_Senior_Check()
    {
        // Same two-gate pattern, using the senior flag.
        var td = CloudUtil.instance.GetDefaultTriggerData();
        if (!td.IsEnableSenior())
        {
            return false;
        }

        var appUtil = AtomAppUtil.Instance;
        if (!appUtil.GetSupport3rdPay())
        {
            return false;
        }

        return true;
    }
}
