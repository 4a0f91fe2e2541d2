/*
 * Holds one level's pass condition as set in the Inspector and tracks progress toward it. Callers
 * reset it, report kills through KillRole, then poll DetermineCond; only the KillNSpecailEnemy
 * type is evaluated here, while the other two types leave IsCompleted as whatever was last
 * assigned through its setter. ToString builds the Chinese description shown for the condition.
 */
using UnityEngine;
using System;

[Serializable]
public class CondPass
{
	[Tooltip("通关条件类型")]
	public CondPassType condPassType = CondPassType.KillAllEnemy;
	[Tooltip("击杀指定敌人类型。通关条件为 KillNSpecailEnemy 时有效。")]
	public RoundRoleType killType;
	[Tooltip("需要击杀指定敌人数量")]
	public int killCount;

	int killedCount;
    bool isCompleted;

	/// <summary>
	/// Chooses whether only kills of killType count toward killCount, and switches KillString
	/// between generic and role-specific text.
	/// </summary>
	public bool IsKillSpecial
	{
		get;
		set;
	}

	public int KilledCount
	{
		get
		{
			return killedCount;
		}
		set
		{
			killedCount = value;
		}
	}
	
	public bool IsCompleted
	{
		get
		{
			return isCompleted;
		}
		set
		{
			isCompleted = value;
		}
	}

	public void Reset()
	{
		this.killedCount = 0;
		this.isCompleted = false;
	}

	public void KillRole(RoundRoleType roleType, int killCount)
	{
		switch (this.condPassType)
		{
			case CondPassType.KillAllEnemy:
				break;
			case CondPassType.KillAllBoss:
				break;
			case CondPassType.KillNSpecailEnemy:
				if (this.IsKillSpecial)
				{
					if (this.killType == roleType)
					{
						// Assigns rather than adds: the caller passes its running total, e.g.
						// reporting 3 then 5 leaves killedCount at 5.
						this.killedCount = killCount;
					}
				}
				else
				{
					this.killedCount = killCount;
				}
				break;
		}
	}

	public bool DetermineCond()
	{
		switch (this.condPassType)
		{
			case CondPassType.KillAllEnemy:
				break;
			case CondPassType.KillAllBoss:
				break;
			case CondPassType.KillNSpecailEnemy:
				// For example with killCount 5, totals 4 then 5 give false then true; a killCount
				// of 0 is met immediately after Reset.
				if (this.killedCount >= this.killCount)
				{
					this.isCompleted = true;
				}
				else
				{
					this.isCompleted = false;
				}
				break;
		}
		return this.isCompleted;
	}

	public override string ToString ()
	{
		string str = string.Empty;
		switch (condPassType)
		{
			case CondPassType.KillAllEnemy:
				str = "击杀所有敌人";
				break;
			case CondPassType.KillAllBoss:
				str = "击杀BOSS(首领)";
				break;
			case CondPassType.KillNSpecailEnemy:
				str = KillString(killType, killCount);
				break;
		}
		return str;
	}

	string KillString(RoundRoleType role, int count)
	{
		string str = string.Empty;
		if (!IsKillSpecial)
		{
			// Without the special filter the text ignores the role and uses the configured
			// killCount, e.g. killCount 10 gives "击杀10个敌人".
			str = "击杀" + this.killCount + "个敌人";
			return str;
		}
		switch (role)
		{
			case RoundRoleType.Identity:
				str = "未定义";
				break;
			case RoundRoleType.ExplodeBody:
				str = "摧毁" + count + "个可爆炸身体";
				break;
			case RoundRoleType.FixedBlock:
				str = "摧毁" + count + "个通用固定物品";
				break;
			case RoundRoleType.RoadBlock:
				str = "摧毁" + count + "个路障";
				break;
			case RoundRoleType.OilDrum:
				str = "摧毁" + count + "个油桶";
				break;
			case RoundRoleType.Player:
				str = "击杀" + count + "个玩家";
				break;
			case RoundRoleType.Hostage:
				str = "击杀" + count + "个人质";
				break;
			case RoundRoleType.EnemyVip:
				str = "击杀" + count + "个VIP敌人";
				break;
			case RoundRoleType.EnemyBoss:
				str = "击杀" + count + "个BOSS(首领)";
				break;
			case RoundRoleType.EnemyRifle:
				str = "击杀" + count + "个步枪兵";
				break;
			case RoundRoleType.EnemySnipe:
				str = "击杀" + count + "个狙击手";
				break;
			case RoundRoleType.EnemyGrenade:
				str = "击杀" + count + "个手雷兵";
				break;
			case RoundRoleType.EnemyRpg:
				str = "击杀" + count + "个导弹兵";
				break;
			case RoundRoleType.EnemyTank:
				str = "摧毁" + count + "辆坦克";
				break;
			case RoundRoleType.EnemyHelicopter:
				str = "摧毁" + count + "架直升机";
				break;
			case RoundRoleType.EnemyBox:
				str = "摧毁" + count + "宝箱";
				break;
		}
		// A role with no case here yields an empty string.
		return str;
	}
}
