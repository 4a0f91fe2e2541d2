/*
 * Holds one rake round's number, its reward multiplier and its drops, split into coin, experience
 * and other items.
 */
using System;
using UnityEngine;
using SimpleJSON;
using DG.Tweening;
using System.Collections.Generic;

[System.Serializable]
public class RakeRoundData
{
    public int Round{ get; set;}
	
	private RewardData coinDrop;
	private RewardData expDrop;
	
	public int RewardRate{ get; set;}
	
	private List<RewardData> otherDropInfos = new List<RewardData>();

	/// <summary>
	/// Each amount is multiplied by RewardRate in place, so RewardRate must be set first (at its
	/// default of 0 every amount becomes 0), and the caller's RewardData objects change too. Only
	/// the other-drops list is cleared, so CoinDrop and ExpDrop keep earlier values if the new list
	/// has none; with two coin entries the later one wins.
	/// </summary>
	public List<RewardData> DropInfos{
		set{
			List<RewardData> goodsInfos = value;
			otherDropInfos.Clear();
			for(int i = 0;i< goodsInfos.Count; i++){
				RewardData goodsInfo = goodsInfos[i];
				goodsInfo.amount = goodsInfo.amount * RewardRate;
				switch(goodsInfo.goodsID){
				case PropData.PropIDCoin:	// 金币
					coinDrop = goodsInfo;
					break;
				case PropData.PropIDExp:	// 经验球
					expDrop = goodsInfo;
					break;
				default:	// 道具
					otherDropInfos.Add(goodsInfo);
					break;
				}
			}
		}
	}
	
	public RewardData CoinDrop{
		get{
			return coinDrop;
		}
	}
	
	public RewardData ExpDrop{
		get{
			return expDrop;
		}
	}
	
	public List<RewardData> OtherDrops{
		get{
			return otherDropInfos;
		}
	}
	
	public RakeRoundData()
	{

	}
	
	public override string ToString ()
    {
        string msg = "round=" + Round;
        return msg;
    }
}
