/*
 * Lets TutorialKey act as a dictionary or set key by treating two keys as equal when both ID and
 * Step match.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class TutorialKeyComparer: IEqualityComparer<TutorialKey> 
{
    public int GetHashCode(TutorialKey dataKey) 
    {
        var key = dataKey.ID + " " + dataKey.Step;

        return key.GetHashCode();
    }

    public bool Equals(TutorialKey dataKey1, TutorialKey dataKey2) 
    {
        return dataKey1.ID == dataKey2.ID && dataKey1.Step == dataKey2.Step;
    }
}
