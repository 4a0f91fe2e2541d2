/*
 * Tracks one pending pay id at a time: SavePayID stores it, and a payment result is accepted only
 * if its id equals the stored one and its state is success.
 */
using UnityEngine;


public class PayChecker
{
	// [private vars]
	private string checkingPayID = string.Empty;
	
	// [public properties]
	public string CheckingPayID
	{
		get{
			return checkingPayID;
		}
	}

	// [public mathods]
	// 计费控制点结果
	public bool MatchPayIDAndSuc(string payID, PayStates state)
	{
		bool succ = false;
		// On a matching id the stored id is cleared whatever the state, so a second callback for
		// the same id returns false.
		if(MatchPayID(payID)){
			if(state == PayStates.Succ){
				succ = true;
			}
			ResetPayID();
		}
		return succ;
	}
	
	// 匹配计费点
	public bool MatchPayID(string payID)
	{
		// With nothing saved, every id is rejected without logging.
		if(string.IsNullOrEmpty(CheckingPayID)){
			return false;
		}
		
		if(CheckingPayID != payID){
			Debug.Log("计费错误:" + CheckingPayID + "/" + payID);
			return false;
		}
		return true;
	}
	
	// 保存计费点
	public void SavePayID(string payID)
	{
		checkingPayID = payID;
	}
	
	// 重置计费点
	public void ResetPayID()
	{
		checkingPayID = string.Empty;
	}
}
