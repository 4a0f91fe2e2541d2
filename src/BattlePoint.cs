using UnityEngine;

/// <summary>
/// A path point where roles stand and fight; it may override the path's attack settings.
/// </summary>
public class BattlePoint : NavPointBase
{
    public bool enableNavAttack = false;
    public NavAttackInfo navAttackInfo = new NavAttackInfo();
}
