using System;

/// <summary>
/// 角色皮肤基础数据
/// Base skin data of every role: the player, mercs, enemies and the fixed scene objects.
/// </summary>
[Serializable]
public class RoleSkinData
{
    public string ID = string.Empty;
    public RoundRoleType RoleType = RoundRoleType.None;
    // 敌人子类型（宝箱敌人的货币和大小）
    public int SubType;

    public RoleSkinData()
    {
    }

    public override string ToString()
    {
        return "ID=" + ID + " RoleType=" + RoleType + " SubType=" + SubType;
    }
}
