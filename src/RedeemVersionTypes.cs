/// <summary>
/// 兑换码/云参数匹配规则 / How a cloud redeem code or trigger record matches a version or a date:
/// 0 always, 1 only the given one, 2 the given version or later.
/// </summary>
public enum RedeemVersionTypes
{
    AllValid = 0,
    SpecialValid = 1,
    ApkGreateEqual = 2,
}
