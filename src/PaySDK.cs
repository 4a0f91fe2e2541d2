/// <summary>
/// 计费方式类型
/// </summary>
public class PaySDK
{
    /// <summary>
    /// 空计费方式
    /// </summary>
    public const string SDKID_NoPay = "0";

    /// <summary>
    /// Mars计费方式
    /// </summary>
    public const string SDKID_MarsPay = "1";
}


/// <summary>
/// 运营商类型
/// </summary>
public class PhoneOperatorType
{
    /// <summary>
    /// 未知运营商
    /// </summary>
    public const string Phone_Operator_None = "0";

    /// <summary>
    /// 移动运营商
    /// </summary>
    public const string Phone_Operator_Mobile = "1";

    /// <summary>
    /// 联通运营商
    /// </summary>
    public const string Phone_Operator_Unicom = "2";

    /// <summary>
    /// 电信运营商
    /// </summary>
    public const string Phone_Operator_Telecom = "3";
}
