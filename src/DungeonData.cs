/*
 * Holds three things: one configured level keyed by dungeon ID and round, a per-dungeon round
 * count, and the saved progress record for a dungeon. DungeonData is filled from a JSON node and
 * DungeonCountData is seeded from a DungeonData. DungeonDataArchive round-trips through JsonNode
 * and ParseData as string-valued JSON fields.
 */
using UnityEngine;
using SimpleJSON;

//关卡数据类
[System.Serializable]
public class DungeonData {
	public DungeonKey dataKey = new DungeonKey();
	public string LevelID; //配置表关卡的ID名字字符串

	public DungeonData(){}

	public void ParseData(JSONNode node){
		dataKey.ID = node["ID"].Value;
		dataKey.Round = node["Round"].AsInt;
		LevelID = node["LevelID"].Value;
	}

	public override string ToString(){
		string str = dataKey.ToString() + " Name=" + LevelID; 
		return str;
	}
}

[System.Serializable]
public class DungeonCountData{
	public string DungeonID;
	public int RoundCount; //一个副本ID一共有几关
	public DungeonCountData(){}

	/// <summary>
	/// Starts the count at 1 for the dungeon of the given level, taking only the key's ID and not
	/// its Round.
	/// </summary>
	public void CreateData( DungeonData dungeonData){
		DungeonID = dungeonData.dataKey.ID;
		RoundCount = 1;
	}

	public override string ToString ()
	{
		var str = "DungeonID=" + DungeonID + " RoundCount=" + RoundCount;
		return str;
	}
}

//关卡存档
[System.Serializable]
public class DungeonDataArchive{
	public string ID = string.Empty;
	public bool UnLock; //状态 0：未解锁 1：已解锁

	public int FreeCount; //当天免费攻打次数

	public int BestRound = 1; //当前通过最大关卡
	public int LastRound = 1; //最后通关的关卡
    
	public int DrawMaxRound = 0;
	public int PassedTimes = 0;
	
	public DungeonDataArchive(){}

	/// <summary>
	/// Every field is written as its ToString text, so booleans become True or False and numbers
	/// become decimal strings; ParseData reads them back with AsBool and AsInt.
	/// </summary>
	public SimpleJSON.JSONNode JsonNode(){
		SimpleJSON.JSONClass node = new SimpleJSON.JSONClass();
		node["ID"] = ID.ToString();
		node["UnLock"] = UnLock.ToString();

		node["FreeCount"] = FreeCount.ToString();

		node["BestRound"] = BestRound.ToString();
		node["LastRound"] = LastRound.ToString();
		
		node["DrawMaxRound"] = DrawMaxRound.ToString();
		node["PassedTimes"] = PassedTimes.ToString();
		return node;
	}

	public void ParseData(SimpleJSON.JSONNode node)
	{
		ID = node["ID"].Value;
		UnLock = node["UnLock"].AsBool;
		FreeCount = node["FreeCount"].AsInt;
		BestRound = node["BestRound"].AsInt;
		LastRound = node["LastRound"].AsInt;
		// An empty or null entry sets DrawMaxRound, and below it PassedTimes, to 0 rather than
		// parsing it.
		if (string.IsNullOrEmpty(node["DrawMaxRound"])) {
			DrawMaxRound = 0;
		}
		else
		{		
			DrawMaxRound = node["DrawMaxRound"].AsInt;
		}
		if (string.IsNullOrEmpty(node["PassedTimes"]))
		{			
			PassedTimes = 0;
		}
		else
		{		
			PassedTimes = node["PassedTimes"].AsInt;
		}
	}

	public override string ToString(){
		string str = " ID=" + ID + " UnLock=" + UnLock 
					+ " FreeCount=" + FreeCount + " BestRound=" + BestRound
			+ " LastRound=" + LastRound + " DrawMaxRound=" + DrawMaxRound
			+ " PassedTimes=" + PassedTimes ; 
		return str;
	}

	/// <summary>
	/// Resets the record to a locked dungeon with no free attempts, both rounds back at 1 and zero
	/// draws and passes, taking only the dungeon ID from the count data.
	/// </summary>
	public void CreateArchive(DungeonCountData configData){
		ID = configData.DungeonID;
		UnLock = false; //初始化为锁定状态
		FreeCount = 0;
		BestRound = 1;
		LastRound = 1;
		DrawMaxRound = 0;
		PassedTimes = 0;
	}

}
