/// <summary>
/// 礼包活动 / Gift event that asks the player for a QQ number or phone number.
/// </summary>
public enum GiftEventTypes
{
    GiftEventNone,
    GiftEventQQ,
    GiftEventPhone,
}
