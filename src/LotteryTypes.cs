/// <summary>
/// 抽奖类型 / Lottery kind; the lottery table codes Single as 1, Advanced as 2.
/// </summary>
public enum LotteryTypes
{
    Single = 1,
    Advanced = 2,
}
