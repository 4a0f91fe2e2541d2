using System.Collections.Generic;

/// <summary>
/// The patrol paths PathController files under one PathSetType. A path is held once.
/// </summary>
public class PatrolPathSet
{
    private List<NavPathBase> paths = new List<NavPathBase>();

    public PathSetType PathType { get; set; }

    public List<NavPathBase> Paths
    {
        get { return paths; }
    }

    public void AddPath(NavPathBase path)
    {
        if (path != null && !paths.Contains(path))
        {
            paths.Add(path);
        }
    }
}
