/*
 * Holds a role's level stats read from JSON and a set of static tests that classify a
 * RoundRoleType. Each test checks membership in a fixed set of types and returns false for any
 * type not listed, so a new enum value joins none of the sets until it is added to them.
 */
using System;
using UnityEngine;
using SimpleJSON;
using DG.Tweening;

[System.Serializable]
public class RoleData
{
	public int Level = 1;
	public int Energy;
	public int Hp;
	public int Attack;
	public int Def;
	public int NextExp;
	
	public RoleData()
	{
	}
	
	public void ParseData(JSONNode node)
	{
		// A missing Level reads as 0, replacing the default of 1.
		Level = node["Level"].AsInt;
		Energy = node["Energy"].AsInt;
		Hp = node["Hp"].AsInt;
		Attack = node["Attack"].AsInt;
		Def = node["Def"].AsInt;
		NextExp = node["NextExp"].AsInt;
	}
	
    public override string ToString ()
    {
        string msg = "Level=" + Level + " Energy=" + Energy + " Hp=" + Hp + " Attack=" + Attack + " Def=" + Def + " NextExp=" + NextExp;
        return msg;
    }
	
	/// <summary>
	/// Only EnemyBoss counts; other enemy types, including EnemyVip, return false.
	/// </summary>
	public static bool IsBoss(RoundRoleType roleType){
		bool _boss = false;
		switch(roleType){
		case RoundRoleType.EnemyBoss:
			_boss = true;
			break;
		}
		
		return _boss;
	}
	
	/// <summary>
	/// Player and Merc are the friendly side; Hostage is not included.
	/// </summary>
	public static bool IsFriendShip(RoundRoleType roleType){
		bool _friendShip = false;
		switch(roleType){
		case RoundRoleType.Player:
		case RoundRoleType.Merc:
			_friendShip = true;
			break;
		}
		
		return _friendShip;
	}
	
	public static bool IsPlayer(RoundRoleType roleType){
		return roleType == RoundRoleType.Player;
	}
	
	public static bool IsMerc(RoundRoleType roleType){
		return roleType == RoundRoleType.Merc;
	}
	
	/// <summary>
	/// EnemyBox counts as an enemy here and also as a machine in IsMachine.
	/// </summary>
	public static bool IsEnemy(RoundRoleType roleType){ // 包括敌人掩体
		bool _enemy = false;
		switch(roleType){
		case RoundRoleType.EnemyVip:
		case RoundRoleType.EnemyBoss:
		case RoundRoleType.EnemyRifle:
		case RoundRoleType.EnemySnipe:
		case RoundRoleType.EnemyGrenade:
		case RoundRoleType.EnemyRpg:
		case RoundRoleType.EnemyTank:
		case RoundRoleType.EnemyHelicopter:
		case RoundRoleType.EnemyBox:
			_enemy = true;
			break;
		}
		
		return _enemy;
	}

	/// <summary>
	/// Mixes enemy vehicles and EnemyBox with scenery such as OilDrum; the blank line does not end
	/// the case group, so all seven labels share the true branch.
	/// </summary>
	public static bool IsMachine(RoundRoleType roleType){
		bool _machine = false;
		switch(roleType){
		case RoundRoleType.EnemyTank:
		case RoundRoleType.EnemyHelicopter:
		
		case RoundRoleType.ExplodeBody:
		case RoundRoleType.FixedBlock:
		case RoundRoleType.RoadBlock:
		case RoundRoleType.OilDrum:
		case RoundRoleType.EnemyBox:
			_machine = true;
			break;
		}
		
		return _machine;
	}
	
	/// <summary>
	/// 是否震动爆炸
	/// </summary>
	/// <returns><c>true</c>, if shake explosion was ised, <c>false</c> otherwise.</returns>
	/// <param name="roleType">Role type.</param>
	public static bool IsShakeExplosion(RoundRoleType roleType){
		// This is a narrower set than IsMachine: FixedBlock and EnemyBox are machines but do not
		// shake.
		bool _shake = false;
		switch(roleType){
		case RoundRoleType.EnemyTank:
		case RoundRoleType.EnemyHelicopter:
			
		case RoundRoleType.ExplodeBody:
		case RoundRoleType.RoadBlock:
		case RoundRoleType.OilDrum:
			_shake = true;
			break;
		}
		
		return _shake;
	}
	
	/// <summary>
	/// 是否是人体组织
	/// </summary>
	/// <returns><c>true</c>, if the role shows a blood effect, <c>false</c> otherwise.</returns>
	/// <param name="roleType">Role type.</param>
	public static bool IsBloodEffect(RoundRoleType roleType){
		// Hostage plus the soldier-type enemies; EnemyTank, EnemyHelicopter and EnemyBox are left
		// out.
		bool isBlood = false;
		switch(roleType){
		case RoundRoleType.Hostage:
		case RoundRoleType.EnemyVip:
		case RoundRoleType.EnemyBoss:
		case RoundRoleType.EnemyRifle:
		case RoundRoleType.EnemySnipe:
		case RoundRoleType.EnemyGrenade:
		case RoundRoleType.EnemyRpg:
			isBlood = true;
			break;
		}
		
		return isBlood;
	}
}
