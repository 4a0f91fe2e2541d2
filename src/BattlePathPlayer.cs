using UnityEngine;

/// <summary>
/// Battle path of the player: the points the left and right buttons move between; the player is
/// born on the point birthPointIndex.
/// </summary>
public class BattlePathPlayer : NavPathBase
{
    [Tooltip("出生路径点序号")]
    public int birthPointIndex = 0;
}
