using UnityEngine;

/// <summary>
/// One row of a level button's unlock conditions: the text, and a star shown for star conditions.
/// </summary>
public class LevelUnlockDscItem : MonoBehaviour
{
    public UILabel dscLabel;
    public UISprite starSprite;
}
