/// <summary>
/// 海报皮肤 / Poster skins. SmartPosterItemData.Skin is an int and is switched on these, so they are
/// int constants, not an enum: 0 normal, 1x commercial, 20 mislead.
/// </summary>
public static class PosterSkins
{
    public const int Normal_0 = 0;
    public const int Comm_10 = 10;
    public const int Comm_11 = 11;
    public const int Comm_12 = 12;
    public const int Mislead_20 = 20;
}
