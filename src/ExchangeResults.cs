/// <summary>
/// 兑换码校验结果 / Result code at the head of the exchange-code answer "result#goods:amount#..."
/// (AtomAppUtil), numbered like PayStates: 0 success.
/// </summary>
public enum ExchangeResults
{
    Success = 0,
    Fail = 1,       // 兑换码已被使用
    TimeError = 2,  // 超时
    OtherError = 3, // 未知错误
}
