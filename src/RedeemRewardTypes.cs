/// <summary>
/// 兑换码奖励类型 / What a cloud redeem code gives: 0 the items, 1 a command.
/// </summary>
public enum RedeemRewardTypes
{
    Gift = 0,
    Command = 1,
}
