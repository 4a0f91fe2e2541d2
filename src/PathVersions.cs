/// <summary>
/// 路径版本 / Version of the level path layout PathController reads.
/// </summary>
public enum PathVersions
{
    PathVersion2 = 2,
}
