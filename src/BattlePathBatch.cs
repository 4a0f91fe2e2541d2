using System;
using System.Collections.Generic;

/// <summary>
/// A group of battle paths set in the level's PathController. Paths with bronInBatch respawn only
/// once every role of the batch is dead.
/// </summary>
[Serializable]
public class BattlePathBatch
{
    public List<BattlePathEnemy> navPaths = new List<BattlePathEnemy>();

    /// <summary>
    /// True when no path of the batch holds a living role. A path whose role was never loaded counts
    /// as killed.
    /// </summary>
    public bool AllKilled()
    {
        for (int i = 0; i < navPaths.Count; i++)
        {
            BattlePathEnemy path = navPaths[i];
            if (path == null || path.RoleInPath == null || path.RoleInPath.RoleHp == null)
            {
                continue;
            }
            if (!path.RoleInPath.RoleHp.IsDeath)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Links every path back to this batch again and restarts their respawn clocks.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < navPaths.Count; i++)
        {
            BattlePathEnemy path = navPaths[i];
            if (path == null)
            {
                continue;
            }
            path.navBatch = this;
            path.lastKilledTime = 0.0f;
        }
    }
}
