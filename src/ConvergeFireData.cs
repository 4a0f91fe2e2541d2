using UnityEngine;

/// <summary>
/// Converge-fire targets: the enemy under the crosshair when the converge-fire button was pressed
/// (aim) and the enemy the player last shot (shot). The aim target wins while it is alive.
/// </summary>
public class ConvergeFireData
{
    public enum ConvergeFirePosType
    {
        SHOT_POS,
        AIM_POS,
    }

    private RoleEnemy shotTarget;
    private RoleEnemy aimTarget;

    public void UpdateShotTarget(Vector3 hitPos, GameObject hitTarget, RoleEnemy enemy)
    {
        shotTarget = enemy;
        enemy.UpdateConvergeFire(hitPos, hitTarget);
    }

    public void UpdateAimTarget(Vector3 hitPos, GameObject hitTarget, RoleEnemy enemy)
    {
        aimTarget = enemy;
        enemy.UpdateConvergeFire(hitPos, hitTarget);
    }

    /// <summary>
    /// A living aim target first, then a living shot target; otherwise whichever is still set.
    /// </summary>
    public RoleEnemy QueryTarget()
    {
        if (IsAlive(aimTarget))
        {
            return aimTarget;
        }
        if (IsAlive(shotTarget))
        {
            return shotTarget;
        }
        return aimTarget != null ? aimTarget : shotTarget;
    }

    public void Clear()
    {
        shotTarget = null;
        aimTarget = null;
    }

    private bool IsAlive(RoleEnemy enemy)
    {
        return enemy != null && enemy.RoleHp != null && !enemy.RoleHp.IsDeath;
    }
}
