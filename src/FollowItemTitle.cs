using UnityEngine;

/// <summary>
/// Title part of an enemy's floating HP bar (beside FollowItemInUI on the same prefab): the bar,
/// the level and the name that RoleEnemy fills in.
/// </summary>
public class FollowItemTitle : MonoBehaviour
{
    public UISlider itemHpBar;
    public UILabel itemLv;
    public UILabel itemName;
}
