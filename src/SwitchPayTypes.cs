/// <summary>
/// 计费通道 / Billing channel saved on the device: 0 the operator, 1 a third party.
/// </summary>
public enum SwitchPayTypes
{
    Operator = 0,
    Other = 1,
}
