/// <summary>
/// 支付状态 / Pay result. The values are the state codes of the billing callback
/// "payID:state:is3rd:tradeID" (AtomAppUtil.ChangeStatePay).
/// </summary>
public enum PayStates
{
    Succ = 0,   // 支付成功
    Fail = 1,   // 支付失败
    Cancel = 2, // 支付取消
    Carrier = 3,// 运营商支付
    Other = 4,  // 未知支付状态
}
