/// <summary>
/// 皮肤性别 / Gender of a skin or merc; the tables code Male as 1.
/// </summary>
public enum SkinGender
{
    Female = 0,
    Male = 1,
}
