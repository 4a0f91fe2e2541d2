/*
 * Holds a level's reward table with two sets of three item slots, A and B, and picks between them
 * through IsFirstReward, which UpdateFirstDropData sets from the dungeon's save. Create copies an
 * entry so that OpenBox can replace random box IDs in the copy with rolled goods and scaled
 * amounts. DungeonRewardDataArchive stores only a level's key and unlock flag as JSON.
 */
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class DungeonRewardData {
	public DungeonKey dataKey = new DungeonKey();

	public string Name; //物品名字
	public bool IsFirstReward { get; set; } //是你通过这关头一次得到的奖励物品吗？
	
	//A奖励物品
	public string AItem1; //奖励物品1的ID
	public int AItem1Amount; //奖励物品的个数
	
	//奖励物品2的ID
	public string AItem2;
	public int AItem2Amount; //奖励物品2的个数
	
	//奖励物品3的ID
	public string AItem3;
	public int AItem3Amount; //奖励物品3的个数
	
	//B奖励物品
	public string BItem1;
	public int BItem1Amount;
	
	public string BItem2;
	public int BItem2Amount;
	
	public string BItem3;
	public int BItem3Amount;
	
	
	/// <summary>
	/// Each ItemN and ItemNAmount getter reads the A slot when IsFirstReward is true and the B slot
	/// otherwise, so set the flag before reading them.
	/// </summary>
	public string Item1{
		get{
			if(IsFirstReward){
				return AItem1;
			}
			return BItem1;
		}
	}
	public int Item1Amount{
		get{
			if(IsFirstReward){
				return AItem1Amount;
			}
			return BItem1Amount;
		}
	}
	
	public string Item2{
		get{
			if(IsFirstReward){
				return AItem2;
			}
			return BItem2;
		}
	}
	public int Item2Amount{
		get{
			if(IsFirstReward){
				return AItem2Amount;
			}
			return BItem2Amount;
		}
	}
	
	public string Item3{
		get{
			if(IsFirstReward){
				return AItem3;
			}
			return BItem3;
		}
	}
	public int Item3Amount{
		get{
			if(IsFirstReward){
				return AItem3Amount;
			}
			return BItem3Amount;
		}
	}
	
	public static DungeonRewardData Create(DungeonRewardData inData)
    {
        // The copy has its own DungeonKey whose fields are copied across, so changing the copy's
        // key or slots leaves inData untouched.
        DungeonRewardData retValue = new DungeonRewardData();
        retValue.CopyFrom(inData);

        return retValue;
    }

    private void CopyFrom(DungeonRewardData inData)
    {
        this.dataKey.CopyFrom(inData.dataKey);
        this.Name = inData.Name;
        this.IsFirstReward = inData.IsFirstReward;
        this.AItem1 = inData.AItem1;
        this.AItem1Amount = inData.AItem1Amount;
        this.AItem2 = inData.AItem2;
        this.AItem2Amount = inData.AItem2Amount;
        this.AItem3 = inData.AItem3;
        this.AItem3Amount = inData.AItem3Amount;

        this.BItem1 = inData.BItem1;
        this.BItem1Amount = inData.BItem1Amount;
        this.BItem2 = inData.BItem2;
        this.BItem2Amount = inData.BItem2Amount;
        this.BItem3 = inData.BItem3;
        this.BItem3Amount = inData.BItem3Amount;
    }

	public void ParseData(JSONNode node){
		dataKey.ID = node["ID"].Value;
		dataKey.Round = node["Round"].AsInt;
		
		Name = node["Name"].Value;
		AItem1 = node["AItem1"].Value; //奖励物品1的ID
		AItem1Amount = node["AItem1Amount"].AsInt; //奖励物品的个数
		
		AItem2 = node["AItem2"].Value ; //奖励物品2的ID
		AItem2Amount = node["AItem2Amount"].AsInt; //奖励物品2的个数
		
		AItem3 = node["AItem3"].Value ; //奖励物品3的ID
		AItem3Amount = node["AItem3Amount"].AsInt; //奖励物品3的个数
		
		
		BItem1 = node["BItem1"].Value ; //奖励物品1的ID
		BItem1Amount = node["BItem1Amount"].AsInt; //奖励物品的个数
		
		BItem2 = node["BItem2"].Value ; //奖励物品2的ID
		BItem2Amount = node["BItem2Amount"].AsInt; //奖励物品2的个数
		
		BItem3 = node["BItem3"].Value ; //奖励物品3的ID
		BItem3Amount = node["BItem3Amount"].AsInt; //奖励物品3的个数
	}

    /// <summary>
    /// Rolls every A and B slot in place. A slot whose ID is a random box takes the rolled goods ID
    /// and has its amount multiplied by the box amount; for example, AItem1Amount 2 with a box
    /// amount of 5 gives 10. Other slots keep their ID and amount.
    /// </summary>
    public void OpenBox()
    {
        string openedGoodsID = string.Empty;
        int amount =1;

        OpenBox(AItem1, out openedGoodsID, out amount);
        AItem1 = openedGoodsID; AItem1Amount *= amount;

        OpenBox(AItem2, out openedGoodsID, out amount);
        AItem2 = openedGoodsID; AItem2Amount *= amount;

        OpenBox(AItem3, out openedGoodsID, out amount);
        AItem3 = openedGoodsID; AItem3Amount *= amount;

        OpenBox(BItem1, out openedGoodsID, out amount);
        BItem1 = openedGoodsID; BItem1Amount *= amount;

        OpenBox(BItem2, out openedGoodsID, out amount);
        BItem2 = openedGoodsID; BItem2Amount *= amount;

        OpenBox(BItem3, out openedGoodsID, out amount);
        BItem3 = openedGoodsID; BItem3Amount *= amount;
    }

    /// <summary>
    /// Falls back to the given ID with amount 1 when no random box matches it, so items that are
    /// not boxes pass through unchanged.
    /// </summary>
    public static void OpenBox(string boxID, out string itemID, out int itemAmount)
    {
        RandomBoxData boxData = DataCenter.instance.GetRandomBoxData(boxID, false);
        if (boxData != null)
        {
            boxData.OpenBox();
            itemID = boxData.OpenedGoodsID;
            itemAmount = boxData.Amount;
        }
        else 
        {
            itemID = boxID;
            itemAmount = 1;
        }
    }

    /// <summary>
    /// 以第几次通过，判断获取头一次的奖励
    /// </summary>
    ///<param name="archiveData"> 副本存档 </param>
    public void UpdateFirstDropData(DungeonDataArchive archiveData)
    {
        int passedTimes = archiveData.PassedTimes; //副本通过次数    
        int drawMaxRound = archiveData.DrawMaxRound; //之前最大领取位置
        int currRound = dataKey.Round; //当前关卡

        // First-time rewards apply only while the dungeon has never been passed and this round is
        // beyond the furthest one already claimed. For example, PassedTimes 0 and DrawMaxRound 2
        // give true for round 3 and false for round 2, and any PassedTimes above 0 gives false.
        if (passedTimes <= 0 && currRound > drawMaxRound)
        {
            IsFirstReward = true;
        }
        else
        {
            IsFirstReward = false;
        }
    }
	
	public override string ToString ()
    {
        // Prints only the slot set currently chosen by IsFirstReward, not both sets.
        string str = dataKey.ToString() + " Name=" + Name + " Item1=" + Item1 + " Item1Amount=" + Item1Amount
        + " Item2=" + Item2 + " Item2Amount=" + Item2Amount + " Item3=" + Item3 + " Item3Amount=" + Item3Amount;
        return str;
    }
}





//关卡奖励存档
[System.Serializable]
public class DungeonRewardDataArchive {
	public DungeonKey dataKey = new DungeonKey();
	public bool UnLock;
	
	public DungeonRewardDataArchive(){}
	
	/// <summary>
	/// Round is stored as text and read back with AsInt, the same format DungeonDataArchive uses.
	/// </summary>
	public SimpleJSON.JSONNode JsonNode(){
		SimpleJSON.JSONClass node = new SimpleJSON.JSONClass();
		node["ID"] = dataKey.ID.ToString();
		node["Round"] = dataKey.Round.ToString();
		node["UnLock"] = UnLock.ToString();
		return node;
	}
	
	public void ParseData(SimpleJSON.JSONNode node){
		dataKey.ID = node["ID"].Value;
		dataKey.Round = node["Round"].AsInt;
		UnLock = node["UnLock"].AsBool;
	}
	
	public override string ToString(){
		string str = dataKey.ToString() + " UnLock=" + UnLock; 
		return str;
	}

	/// <summary>
	/// Copies the config entry's key field by field rather than sharing its DungeonKey object.
	/// </summary>
	public void CreateArchive(DungeonRewardData configData){
		dataKey.ID = configData.dataKey.ID; //副本的ID字符串
		dataKey.Round = configData.dataKey.Round;
		UnLock = false; //初始化为锁定状态
	}
	
}
