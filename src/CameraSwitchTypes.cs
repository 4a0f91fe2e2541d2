/// <summary>
/// 战斗镜头 / Camera CameraManager switches to; the player camera is the default.
/// </summary>
public enum CameraSwitchTypes
{
    PlayerCamera,
    KillCamera,
    BulletTimeCamera,
    EnemyPoseCamera,
}
