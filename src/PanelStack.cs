/// <summary>
/// 界面栈 / Screens of the entry scene kept on EntryUIController's back stack.
/// </summary>
public enum PanelStack
{
    Login,
    Main,
    Loading,
    CharInfo,
    MercSelect,
    MercUp,
    Warehouse,
    Shop,
    BuyDiamond,
    Lottery,
    Vip,
    Task,
    Option,
    Contact,
    LevelSelect,
    DungeonSelect,
    PreBattleNormal,
    PreBattleDungeon,
    Dailogue,
    InBattle,
}
