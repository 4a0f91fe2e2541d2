using System.Collections.Generic;

/// <summary>
/// The battle paths PathController files under one PathSetType. A path is held once.
/// </summary>
public class BattlePathSet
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

    public void CleanPaths()
    {
        paths.Clear();
    }

    /// <summary>
    /// Puts every enemy path back to its state before the first birth.
    /// </summary>
    public void ResetPaths()
    {
        for (int i = 0; i < paths.Count; i++)
        {
            BattlePathEnemy path = paths[i] as BattlePathEnemy;
            if (path != null)
            {
                path.ResetPath();
            }
        }
    }
}
