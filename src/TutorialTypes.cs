/// <summary>
/// 新手引导步骤类型 / Kind of a tutorial step PlayTutorial shows.
/// </summary>
public enum TutorialTypes
{
    PortraitClick,
    BtnClick,
    ScreenDrag,
}
