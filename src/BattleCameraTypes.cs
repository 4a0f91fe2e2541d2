/// <summary>
/// 战斗镜头模式 / Mode of the battle camera: default view or aiming.
/// </summary>
public enum BattleCameraTypes
{
    Default,
    Aim,
}
