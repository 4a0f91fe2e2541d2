/// <summary>
/// 通用数学扩展
/// </summary>
public static class Extensions
{
    /// <summary>
    /// Clamps an angle in degrees to [min, max]. The angle is first brought into -180..180, so an
    /// euler angle read back as 350 counts as -10.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        angle %= 360f;
        if (angle > 180f)
        {
            angle -= 360f;
        }
        else if (angle < -180f)
        {
            angle += 360f;
        }
        if (angle < min)
        {
            return min;
        }
        if (angle > max)
        {
            return max;
        }
        return angle;
    }
}
