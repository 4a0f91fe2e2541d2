using UnityEngine;

/// <summary>
/// Battle path of a merc; PathController binds the merc to it and the merc is born on the point
/// birthPointIndex.
/// </summary>
public class BattlePathMerc : NavPathBase
{
    [Tooltip("出生路径点序号")]
    public int birthPointIndex = 0;
}
