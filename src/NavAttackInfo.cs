using System;

/// <summary>
/// Fixed-point attack settings of a path or battle point: RoleAttack waits attackInterval seconds,
/// then fires attackTimes shots in a row.
/// </summary>
[Serializable]
public class NavAttackInfo
{
    public float attackInterval = 3.0f;
    public int attackTimes = 3;
}
