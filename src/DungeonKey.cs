/*
 * Identifies a level by dungeon ID and round, with value equality both through IsEqual and through
 * a comparer for hashed collections such as Dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class DungeonKey {
	public string ID = string.Empty;
	public int Round = 1;

	public DungeonKey(){}

	public override string ToString ()
	{
		string str = "ID=" + ID + " Round=" + Round;
		return str;
	}

	public bool IsEqual(DungeonKey otherKey){
		if(otherKey == null){
			return false;
		}
		if(this.ID == otherKey.ID && this.Round == otherKey.Round){
			return true;
		}
		return false;
	}

    public void CopyFrom(DungeonKey inData)
    {
        this.ID = inData.ID;
        this.Round = inData.Round;
    }
}


[System.Serializable]
public class DungeonKeyComparer : IEqualityComparer<DungeonKey>
{
	/// <summary>
	/// Hashes the text of ID, a space and Round, e.g. ID "A" and Round 2 hash "A 2", so keys that
	/// Equals matches get the same hash.
	/// </summary>
	public int GetHashCode( DungeonKey dataKey  ){
		string str = dataKey.ID + " " + dataKey.Round;
		return str.GetHashCode();
	}

	public bool Equals(DungeonKey dataKey1, DungeonKey dataKey2)
	{
		if(dataKey1.ID == dataKey2.ID && dataKey1.Round == dataKey2.Round){
			return true;
		}
		return false;
	}
	
}
