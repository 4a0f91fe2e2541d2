/// <summary>
/// 战斗输出统计：头像和累计伤害
/// Damage dealt in one battle by the player or one merc; an empty Icon marks an unused slot.
/// </summary>
public class AtkStatisticData
{
    public string Icon = string.Empty;
    public int Atk;

    public override string ToString()
    {
        return "Icon=" + Icon + " Atk=" + Atk;
    }
}
