/// <summary>
/// Identifies a tutorial step by ID and step number, with value comparison and an empty state.
/// </summary>
[System.Serializable]
public class TutorialKey  {

    public string ID;
    public int Step;

    public TutorialKey()
    {

    }

    public override string ToString()
    {
        string str = "ID=" + ID + " Step=" + Step;
        return str;
    }

    public void Reset()
    {
        ID = string.Empty;
        Step = 0;
    }

    /// <summary>
    /// A null key never matches; otherwise both ID and Step must be equal.
    /// </summary>
    public bool IsEqual(TutorialKey otherKey)
    {
        if(otherKey == null)
        {
            return false;
        }

        if(this.ID == otherKey.ID && this.Step == otherKey.Step)
        {
            return true;
        }
        return false;
    }

    public bool IsEmpty()
    {
        // A newly constructed key (ID null, Step 0) counts as empty, and so does a key after
        // Reset.
        if(string.IsNullOrEmpty(this.ID) && this.Step==0)
        {
            return true;
        }
        return false;
    }
}
