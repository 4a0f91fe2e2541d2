/// <summary>
/// The battle paths PathController files under one PathSetType. A path is held once; unlike a patrol set,
/// a battle set is cleared and reset.
/// </summary>
public class BattlePathSet : PatrolPathSet
{
    public void CleanPaths()
    {
        Paths.Clear();
    }

    /// <summary>
    /// Puts every enemy path back to its state before the first birth.
    /// </summary>
    public void ResetPaths()
    {
        for (int i = 0; i < Paths.Count; i++)
        {
            BattlePathEnemy path = Paths[i] as BattlePathEnemy;
            if (path != null)
            {
                path.ResetPath();
            }
        }
    }
}
