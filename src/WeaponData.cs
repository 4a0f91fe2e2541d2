/*
 * Holds one weapon's configured stats read from JSON and works out its stats at each level.
 * ParseData or CopyDataFrom fills the base (level 1) and Max (level 60) values, then
 * CalWeaponGrowth turns each pair into a per-level step that the OnLevel methods use. Setting
 * EquipLevel recomputes the private equip values from those methods. The Apply and Discount
 * methods then change the equip values in place, so they must run after EquipLevel is set, and
 * their changes are lost the next time it is set. The Is methods classify behaviour from
 * WeaponType alone.
 */
using System;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// 武器数据类
/// </summary>
[Serializable]
public class WeaponData
{	

	public string 	WeaponBaseID;					//武器ID
	public WeaponTypes	WeaponType;						//武器类型
	public int		Rank;							//武器品阶
	public WeaponOwner	Owner;							//武器归属
	public string 	Name;							//名称
	public string 	Dsc;							//描述
	public string 	Prefab;							//预制体
	public string   Sprite;							//图标
	public string 	AnimMale;						//男性对应动画集
	public string 	AnimFemale;						//女性对应动画集
	
	/// <summary>
	/// Base values at level 1; the OnLevel methods grow them in a straight line toward the matching
	/// Max field.
	/// </summary>
	public float 	P0Power;						//强度
	public float 	P1Attack;						//伤害
	public float 	P2Critical;						//暴击率
	public float 	P3Rate;							//射速
	public int   	P4Mag; 							//弹夹子弹
	public float 	P5Reload;						//装弹时间
	public float 	P6Acc; 							//精度
	public float 	P7AccDrop;						//精度散布速度
	public float 	P8AccRecover;					//精度收敛速度
	/// <summary>
	/// ParseData overwrites this default with the JSON value.
	/// </summary>
	public float 	P9BulletSpeed = 800f;			//子弹速度
	public float 	P10BulletSpeedAcc;				//子弹速度精度
	public int   	P11Pierce;						//穿透
	public int   	P12Warhead;						//弹头规格
	public float 	P13AttkDist;					//攻击距离
	public float 	P14Crick;						//暴击伤害
	
	/// <summary>
	/// These are returned exactly at PresetMaxLevel. Bullet speed, bullet speed accuracy, attack
	/// distance and crit damage have no Max field and do not grow with level.
	/// </summary>
	public float 	MaxP0Power;						//强度
	public float 	MaxP1Attack;					//伤害
	public float 	MaxP2Critical;					//暴击率
	public float 	MaxP3Rate;						//射速
	public int   	MaxP4Mag; 						//弹夹子弹
	public float 	MaxP5Reload;					//装弹时间
	public float 	MaxP6Acc; 						//精度
	public float 	MaxP7AccDrop;					//精度散布速度
	public float 	MaxP8AccRecover;				//精度收敛速度
	public int   	MaxP11Pierce;					//穿透
	public int   	MaxP12Warhead;					//弹头规格

	public int		PowerHitAtk;					//对战力的实际影响值
	public int		PowerHitAmount;					//对战力作用分摊值

	/// <summary>
	/// Level at which the OnLevel methods return the Max fields; CalWeaponGrowth divides each range
	/// by one less than this, giving 59 steps.
	/// </summary>
	private int		PresetMaxLevel 	= 60;			//武器预设最高等级
	/// <summary>
	/// Starts at 1, but the equip fields below keep their defaults (zero, or 800 for bullet speed)
	/// until the EquipLevel setter runs.
	/// </summary>
	private int 	equipLevel = 1;					//装备等级

	/// <summary>
	/// Current effective stats: the EquipLevel setter fills them from the level formulas, then
	/// ApplySkin, ApplyRoleData, ApplyEquipData and Discount change them in place.
	/// </summary>
	private float	equipP0Power;					//装备战力
	private float 	equipP1Attack;					//装备伤害
	private float 	equipP2Critical;				//装备暴击率
	private float 	equipP3Rate;					//装备射速
	private int   	equipP4Mag; 			        //装备弹夹子弹
	private float 	equipP5Reload;					//装备装弹时间
	private float 	equipP6Acc; 			        //装备精度
	private float 	equipP7AccDrop;					//装备精度散布速度
	private float 	equipP8AccRecover;				//装备精度收敛速度
	private float 	equipP9BulletSpeed = 800f;		//装备子弹速度
	private float 	equipP10BulletSpeedAcc;			//装备子弹速度精度
	private int   	equipP11Pierce;					//装备穿透
	private int   	equipP12Warhead;				//装备弹头规格

	public int EquipLevel
	{
		get
		{ 
			return equipLevel;
		}
		// Recomputes every equip value from the base, Max and Rate fields and discards any bonuses
		// applied earlier. ParseData or CopyDataFrom must have filled the Rate fields first; with
		// zero rates each stat stays at its base value.
		set
		{ 
			equipLevel = value;
			equipP0Power = P0PowerOnLevel(equipLevel);
			equipP1Attack = P1AttackOnLevel(equipLevel);
			equipP2Critical = P2CriticalOnLevel(equipLevel);
			equipP3Rate = P3RateOnLevel(equipLevel);
			equipP4Mag = P4MagOnLevel(equipLevel);
			equipP5Reload = P5ReloadOnLevel(equipLevel);
			equipP6Acc = P6AccOnLevel(equipLevel);
			equipP7AccDrop = P7AccDropOnLevel(equipLevel);
			equipP8AccRecover = P8AccRecoverOnLevel(equipLevel);
			equipP9BulletSpeed = P9BulletSpeedOnLevel(equipLevel);
			equipP10BulletSpeedAcc = P10BulletSpeedAccOnLevel(equipLevel);
			equipP11Pierce = P11PierceOnLevel(equipLevel);
			equipP12Warhead = P12WarheadOnLevel(equipLevel);
		}
	}
	
	public float EquipP0Power
	{
		get
		{ 
			return equipP0Power;
		}
	}
	
	public float EquipP1Attack
	{
		get
		{ 
			return equipP1Attack;
		}
	}
	
	public float EquipP2Critical
	{
		get
		{ 
			return equipP2Critical;
		}
	}
	
	public float EquipP3Rate
	{
		get
		{ 
			return equipP3Rate;
		}
	}
	
	public int EquipP4Mag
	{
		get
		{ 
			return equipP4Mag;
		}

	}
	
	public float EquipP5Reload
	{
		get
		{ 
			return equipP5Reload;
		}
	}
	
	public float EquipP6Acc
	{
		get
		{ 
			return equipP6Acc;
		}
	}
	
	public float EquipP7AccDrop
	{
		get
		{ 
			return equipP7AccDrop;
		}
	}
	
	public float EquipP8AccRecover
	{
		get
		{ 
			return equipP8AccRecover;
		}
	}
	
	public float EquipP9BulletSpeed
	{
		get
		{ 
			return equipP9BulletSpeed;
		}
	}
	
	public float EquipP10BulletSpeedAcc
	{
		get
		{ 
			return equipP10BulletSpeedAcc;
		}
	}
	
	public int EquipP11Pierce
	{
		get
		{ 
			return equipP11Pierce;
		}

	}


	public int EquipP12Warhead
	{
		get
		{ 
			return equipP12Warhead;
		}

	}

	public WeaponData()
	{
	
	}

	/// <summary>
	/// 根据武器等级获得当前等级的战斗力
	/// </summary>
	public float P0PowerOnLevel(int level)
	{
		// At exactly level 60 this returns the Max value instead of using the rate formula. Below
		// that it steps linearly up from P0Power at level 1 and floors to a whole number: P0Power
		// 100 with MaxP0Power 159.5 gives a rate of 59.5/59 ≈ 1.008, so level 2 yields
		// floor(101.008) = 101. Levels above 60 continue the same line past the Max value.
		if ( level == PresetMaxLevel )
		{
			return MaxP0Power;
		}
		return (float)Mathf.FloorToInt(P0Power + (level - 1) * RateP0Power);
	}
	
	/// <summary>
	/// 根据武器等级获得当前等级的伤害
	/// </summary>
	public float P1AttackOnLevel(int level)
	{
		if ( level == PresetMaxLevel )
		{
			return MaxP1Attack;
		}
		// Not floored: P1Attack 10 with MaxP1Attack 69 gives a rate of 1, so level 30 yields 10 +
		// 29 × 1 = 39.
		return P1Attack + (level - 1) * RateP1Attack;
	}
	
	/// <summary>
	/// 根据武器等级获得当前等级的暴击率
	/// </summary>
	public float P2CriticalOnLevel(int level)
	{
		if ( level == PresetMaxLevel )
		{
			return MaxP2Critical;
		}
		return P2Critical + (level - 1) * RateP2Critical;
	}
	
	/// <summary>
	/// 根据武器等级获得当前等级的射速
	/// </summary>
	public float P3RateOnLevel(int level)
	{
		if ( level == PresetMaxLevel )
		{
			return MaxP3Rate;
		}
		return P3Rate + (level - 1) * RateP3Rate;
	}
	
	/// <summary>
	/// 根据武器等级获得当前等级的弹夹子弹数
	/// </summary>
	public int P4MagOnLevel(int level)
	{
		if ( level == PresetMaxLevel )
		{
			return MaxP4Mag;
		}
		// The rate is fractional, so the magazine gains a round only when the running total
		// crosses an integer. P4Mag 30 with MaxP4Mag 40 gives a rate of 10/59 ≈ 0.169, so level 6
		// yields floor(30.85) = 30 and level 7 yields floor(31.02) = 31.
		return Mathf.FloorToInt(P4Mag + (level - 1) * RateP4Mag);
	}
	
	/// <summary>
	/// 根据武器等级获得当前等级的装弹时间
	/// </summary>
	public float P5ReloadOnLevel(int level)
	{
		if ( level == PresetMaxLevel )
		{
			return MaxP5Reload;
		}
		// When MaxP5Reload is below P5Reload the rate is negative and reload time falls as level
		// rises: 2.0 down to 1.41 steps by −0.01 per level.
		return P5Reload + (level - 1) * RateP5Reload;
	}
	
	/// <summary>
	/// 根据武器等级获得当前等级的精度
	/// </summary>
	public float P6AccOnLevel(int level)
	{
		if ( level == PresetMaxLevel )
		{
			return MaxP6Acc;
		}
		return P6Acc + (level - 1) * RateP6Acc;
	}
	
	/// <summary>
	/// 根据武器等级获得当前等级的精度散布速度
	/// </summary>
	public float P7AccDropOnLevel(int level)
	{
		if ( level == PresetMaxLevel )
		{
			return MaxP7AccDrop;
		}
		return P7AccDrop + (level - 1) * RateP7AccDrop;
	}
	
	/// <summary>
	/// 根据武器等级获得当前等级的精度收敛速度
	/// </summary>
	public float P8AccRecoverOnLevel(int level)
	{
		if ( level == PresetMaxLevel )
		{
			return MaxP8AccRecover;
		}
		return P8AccRecover + (level - 1) * RateP8AccRecover;
	}
	
	/// <summary>
	/// 根据武器等级获得当前等级的子弹速度
	/// </summary>
	public float P9BulletSpeedOnLevel(int level)
	{
		// Ignores level and returns the configured value, so bullet speed and bullet speed
		// accuracy stay the same at every level.
		return P9BulletSpeed;
	}
	
	/// <summary>
	/// 根据武器等级获得当前等级的子弹速度精度
	/// </summary>
	public float P10BulletSpeedAccOnLevel(int level)
	{
		return P10BulletSpeedAcc;
	}
	
	/// <summary>
	/// 根据武器等级获得当前等级的穿透值
	/// </summary>
	public int P11PierceOnLevel(int level)
	{
		if ( level == PresetMaxLevel )
		{
			return MaxP11Pierce;
		}
		// Pierce and warhead are floored by the same rule as the magazine.
		return Mathf.FloorToInt(P11Pierce + (level - 1) * RateP11Pierce);
	}
	
	/// <summary>
	/// 根据武器等级获得当前等级的弹头规格
	/// </summary>
	public int P12WarheadOnLevel(int level)
	{
		if ( level == PresetMaxLevel )
		{
			return MaxP12Warhead;
		}
		return Mathf.FloorToInt(P12Warhead + (level - 1) * RateP12Warhead);
	}

	public static WeaponTypes QueryWeaponType(int inWeaponType)
	{
		// Codes 1–8 map to fixed types; any other code is logged and returns the Identity
		// fallback.
		WeaponTypes retType = WeaponTypes.Identity;
		switch (inWeaponType)
		{
			default:
				Debug.Log("武器种类获取失败!" + inWeaponType);
				break;
			case 1:
				retType = WeaponTypes.Rifle;
				break;
			case 2:
				retType = WeaponTypes.Snipe;
				break;
			case 3:
				retType = WeaponTypes.Grenade;
				break;
			case 4:
				retType = WeaponTypes.Rpg;
				break;
			case 5:
				retType = WeaponTypes.Knife;
				break;
			case 6:
				retType = WeaponTypes.Gatling;
				break;
			case 7:
				retType = WeaponTypes.Scatter;
				break;
			case 8:
				retType = WeaponTypes.Empty;
				break;
		}
		return retType;
	}
	
	/// <summary>
	/// 设置武器配置数据
	/// </summary>
	public void ParseData(JSONNode node)
	{
		WeaponBaseID 	= node["WeaponBaseID"].Value;		
		// The type code goes through QueryWeaponType, so an unknown code yields Identity.
		WeaponType		= QueryWeaponType(node["WeaponType"].AsInt);
		Rank			= node["Rank"].AsInt;
		int owner		= node["Owner"].AsInt;
		// Only 0, 1 and 2 are mapped; any other value leaves Owner as it was before the call.
		switch ( owner )
		{
			case 0:
			Owner = WeaponOwner.All;
			break;
			case 1:
			Owner = WeaponOwner.Player;
			break;
			case 2:
			Owner = WeaponOwner.Enemy;
			break;
		}
		Name			= node["Name"].Value;
		Dsc				= node["Dsc"].Value;
		Prefab			= node["Prefab"].Value;
		Sprite			= node["Sprite"].Value;		
		AnimMale		= node["AnimMale"].Value;
		AnimFemale		= node["AnimFemale"].Value;
		
		//*******战斗属性*******
		P0Power			= node["P0Power"].AsFloat;
		P1Attack		= node["P1Attack"].AsFloat;
		P2Critical		= node["P2Critical"].AsFloat;
		P3Rate			= node["P3Rate"].AsFloat;
		P4Mag			= node["P4Mag"].AsInt ;	
		P5Reload		= node["P5Reload"].AsFloat;		
		P6Acc			= node["P6Acc"].AsFloat;		
		P7AccDrop		= node["P7AccDrop"].AsFloat;												
		P8AccRecover	= node["P8AccRecover"].AsFloat;
		P9BulletSpeed	= node["P9BulletSpeed"].AsFloat;
		P10BulletSpeedAcc	= node["P10BulletSpeedAcc"].AsFloat;
		P11Pierce		= node["P11Pierce"].AsInt ;	
		P12Warhead		= node["P12Warhead"].AsInt ;
		P13AttkDist		= node["P13AttkDist"].AsFloat;
		P14Crick		= node["P14Crick"].AsFloat;
		
		//*******战斗属性*******
		MaxP0Power		= node["MaxP0Power"].AsFloat;
		MaxP1Attack		= node["MaxP1Attack"].AsFloat;
		MaxP2Critical	= node["MaxP2Critical"].AsFloat;
		MaxP3Rate		= node["MaxP3Rate"].AsFloat;
		MaxP4Mag		= node["MaxP4Mag"].AsInt ;	
		MaxP5Reload		= node["MaxP5Reload"].AsFloat;		
		MaxP6Acc		= node["MaxP6Acc"].AsFloat;		
		MaxP7AccDrop	= node["MaxP7AccDrop"].AsFloat;												
		MaxP8AccRecover	= node["MaxP8AccRecover"].AsFloat;
		MaxP11Pierce	= node["MaxP11Pierce"].AsInt ;	
		MaxP12Warhead	= node["MaxP12Warhead"].AsInt ;
		
		//*******战斗力计算*******
		PowerHitAtk		= node["PowerHitAtk"].AsInt;
		PowerHitAmount	= node["PowerHitAmount"].AsInt;
		
		// Must run after both the base and Max values are read, because each rate comes from their
		// difference. EquipLevel is not set here, so the equip values do not change until a caller
		// sets it.
		CalWeaponGrowth();
	}


	/////////////////////////////////////////////////////////////////////////
	/*以下是公式部分*********************************************************/
	/////////////////////////////////////////////////////////////////////////
	public float 	RateP0Power;				//强度成长比例
	/// <summary>
	/// CalWeaponGrowth writes these per-level increments. They are public, so a write from outside
	/// changes the OnLevel results until CalWeaponGrowth runs again.
	/// </summary>
	public float 	RateP1Attack;				//伤害成长比例
	public float 	RateP2Critical;				//暴击率成长比例
	public float 	RateP3Rate;					//射速成长比例
	public float   	RateP4Mag; 					//弹夹子弹成长比例
	public float 	RateP5Reload;				//装弹时间成长
	public float 	RateP6Acc; 					//精度成长
	public float 	RateP7AccDrop;				//精度散布速度成长
	public float 	RateP8AccRecover;			//精度收敛速度成长
	public float   	RateP11Pierce;				//穿透成长比例
	public float   	RateP12Warhead;				//弹头规格成长比例
	/// <summary>
	/// Spreads each stat's range over PresetMaxLevel − 1 = 59 steps, so level 1 gives the base
	/// value; level 60 is handled by returning Max directly. Because preMax is a float, integer
	/// stats are not cut off by integer division: (40 − 30) / 59f ≈ 0.169, not 0.
	/// </summary>
	private void CalWeaponGrowth()
	{
		//威力,依据预设成长计算出公式
		float preMax 		= PresetMaxLevel - 1;
		RateP0Power			= (MaxP0Power - P0Power) / preMax ;
		RateP1Attack		= (MaxP1Attack - P1Attack) / preMax;
		RateP2Critical  	= (MaxP2Critical - P2Critical) / preMax ;
		RateP3Rate			= (MaxP3Rate - P3Rate) / preMax ;
		RateP4Mag			= (MaxP4Mag - P4Mag) / preMax;
		RateP5Reload		= (MaxP5Reload - P5Reload) / preMax ;
		RateP6Acc			= (MaxP6Acc - P6Acc) / preMax ;
		RateP7AccDrop		= (MaxP7AccDrop - P7AccDrop) / preMax ;
		RateP8AccRecover	= (MaxP8AccRecover - P8AccRecover) / preMax ;
		RateP11Pierce		= (MaxP11Pierce - P11Pierce) / preMax;
		RateP12Warhead		= (MaxP12Warhead - P12Warhead) / preMax;
	}

	/// <summary>
	/// 从其他武器数据复制数据
	/// </summary>
	public void CopyDataFrom(WeaponData weaponData)
	{
		// Copies only configured fields. The rates are rebuilt by CalWeaponGrowth and the equip
		// values by assigning EquipLevel, so bonuses applied to the source through the Apply
		// methods do not carry over.
		WeaponBaseID = weaponData.WeaponBaseID;		
		WeaponType	= weaponData.WeaponType;
		Rank		= weaponData.Rank;
		Owner		= weaponData.Owner;
		Name		= weaponData.Name;
		Dsc			= weaponData.Dsc;
		Prefab		= weaponData.Prefab;
		Sprite		= weaponData.Sprite;		
		AnimMale	= weaponData.AnimMale;
		AnimFemale	= weaponData.AnimFemale;
		
		//*******战斗属性*******
		P0Power				= weaponData.P0Power;
		P1Attack			= weaponData.P1Attack;
		P2Critical			= weaponData.P2Critical;
		P3Rate				= weaponData.P3Rate;
		P4Mag				= weaponData.P4Mag;
		P5Reload			= weaponData.P5Reload;
		P6Acc				= weaponData.P6Acc;
		P7AccDrop			= weaponData.P7AccDrop;
		P8AccRecover		= weaponData.P8AccRecover;
		P9BulletSpeed		= weaponData.P9BulletSpeed;
		P10BulletSpeedAcc	= weaponData.P10BulletSpeedAcc;
		P11Pierce			= weaponData.P11Pierce;
		P12Warhead			= weaponData.P12Warhead;

		P13AttkDist			= weaponData.P13AttkDist;
		P14Crick			= weaponData.P14Crick;
		
		//*******战斗属性*******
		MaxP0Power			= weaponData.MaxP0Power;
		MaxP1Attack			= weaponData.MaxP1Attack;
		MaxP2Critical		= weaponData.MaxP2Critical;
		MaxP3Rate			= weaponData.MaxP3Rate;
		MaxP4Mag			= weaponData.MaxP4Mag;
		MaxP5Reload			= weaponData.MaxP5Reload;
		MaxP6Acc			= weaponData.MaxP6Acc;
		MaxP7AccDrop		= weaponData.MaxP7AccDrop;
		MaxP8AccRecover		= weaponData.MaxP8AccRecover;
		MaxP11Pierce		= weaponData.MaxP11Pierce;
		MaxP12Warhead		= weaponData.MaxP12Warhead;
		
		//*******战斗力计算*******
		PowerHitAtk			= weaponData.PowerHitAtk;
		PowerHitAmount		= weaponData.PowerHitAmount;
		
		// Rates must be rebuilt before EquipLevel is assigned below, because the setter reads
		// them.
		CalWeaponGrowth();

		EquipLevel			= weaponData.EquipLevel;

	}

	/// <summary>
	/// Adds the player skin's bonuses to the current equip values, so it must follow EquipLevel,
	/// and it adds up on each call: applying the same skin twice doubles its effect. Rate and
	/// magazine bonuses apply only to types that IsSkinEnable accepts.
	/// </summary>
	public void ApplySkin(PlayerSkinData skinData)
	{
		equipP0Power		+= skinData.P0Power;
		equipP1Attack		+= skinData.P1Attack;
		equipP2Critical		+= skinData.P2Critical;
		if ( IsSkinEnable() )
		{
			equipP3Rate			+= skinData.P3Rate;
			equipP4Mag			+= skinData.P4Mag;
		}
		// Reload time and spread speed are lowered by the skin value, and Abs keeps the result
		// non-negative: reload 2.0 with skin 0.5 gives 1.5, while skin 2.5 gives 0.5 instead of
		// −0.5.
		equipP5Reload		= Mathf.Abs(equipP5Reload - skinData.P5Reload);
		equipP6Acc			+= skinData.P6Acc;
		equipP7AccDrop		= Mathf.Abs(equipP7AccDrop - skinData.P7AccDrop);
		equipP8AccRecover	+= skinData.P8AccRecover;
	}

	/// <summary>
	/// Adds the role's Attack to the current equip attack; like the other Apply methods, this is
	/// lost when EquipLevel is next assigned.
	/// </summary>
	public void ApplyRoleData(RoleData roleData)
	{
		equipP1Attack		+= roleData.Attack;
	}
	
	public void ApplyEquipData(EquipData equipData)
	{
		equipP1Attack		+= equipData.EnhanceP1Attack;
		equipP2Critical		+= equipData.EnhanceP2Critical;
		// Reload is scaled by the absolute difference between 100 and EnhanceP5Reload, divided by
		// 100; an EnhanceP5Reload of 0 leaves it unchanged.
		equipP5Reload		= equipP5Reload * (Mathf.Abs(100 - equipData.EnhanceP5Reload) / 100);
	}
	
	public void ApplySkin(EnemySkinData skinData)
	{
		
	}

	/// <summary>
	/// Follows the same rules as the player-skin overload, but the bonuses come from the merc
	/// archive's TotalData.
	/// </summary>
	public void ApplySkin(MercSkinData skinData)
	{
		MercDataArchive mercArch = skinData.MercArchive;
		TotalDataMerc totalData = mercArch.TotalData;

		equipP0Power		+= totalData.P0Power;
		equipP1Attack		+= totalData.P1Attack;
		equipP2Critical		+= totalData.P2Critical;
		if ( IsSkinEnable() )
		{
			equipP3Rate			+= totalData.P3Rate;
			equipP4Mag			+= totalData.P4Mag;
		}
		equipP5Reload		= Mathf.Abs(equipP5Reload - totalData.P5Reload);
		equipP6Acc			+= totalData.P6Acc;
		equipP7AccDrop		= Mathf.Abs(equipP7AccDrop - totalData.P7AccDrop);
		equipP8AccRecover	+= totalData.P8AccRecover;

	}

	
	/// <summary>
	/// Scales only the current equip attack: 0.5 halves it, and calling it twice leaves a quarter.
	/// </summary>
	public void Discount(float percent)
	{
		equipP1Attack		= equipP1Attack * percent;
	}


	public bool IsRpg()
	{
		return WeaponType == WeaponTypes.Rpg ? true : false;
	}
	
	/// <summary>
	/// 是否是道具武器
	/// </summary>
	public bool IsPropWeapon()
	{
		// Grenade and Rpg make up the group shared by the prop, warhead, warn and collider checks;
		// every other type, Identity included, returns false.
		switch(WeaponType)
		{
			case(WeaponTypes.Grenade):
			case(WeaponTypes.Rpg):
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// 能否装换皮肤
	/// </summary>
	/// <returns></returns>
	public bool IsSkinEnable()
	{
		// Same three types as IsShakeCameraEnable. ApplySkin uses this check to decide whether
		// rate and magazine bonuses apply.
		switch(WeaponType)
		{
			case(WeaponTypes.Gatling):
			case(WeaponTypes.Scatter):
			case(WeaponTypes.Rifle):
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// 能否连续射击精度扩散
	/// </summary>
	public bool IsAccuracyDropEnable()
	{
		switch(WeaponType)
		{
			case(WeaponTypes.Rifle):
			case(WeaponTypes.Snipe):
			case(WeaponTypes.Gatling):
			case(WeaponTypes.Scatter):
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// 能否弹头规格死伤范围计算
	/// </summary>
	public bool IsWarheadEnable()
	{
		switch(WeaponType)
		{
			case(WeaponTypes.Grenade):
			case(WeaponTypes.Rpg):
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// 能否警示雷达波
	/// </summary>
	public bool IsWarnEnable()
	{
		switch(WeaponType)
		{
			case(WeaponTypes.Grenade):
			case(WeaponTypes.Rpg):
				return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// 能否在子弹碰撞后拔销子
	/// </summary>
	public bool IsCrickEnable()
	{
		// Inverted check: every type except Grenade and Rpg returns true, Identity included.
		switch(WeaponType)
		{
			case(WeaponTypes.Grenade):
			case(WeaponTypes.Rpg):
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// 是否是瞬间伤害
	/// </summary>
	public bool IsInstantDamage()
	{
		// Empty counts as instant damage and as the first attack set, but not as a bullet shot or
		// a held weapon.
		switch(WeaponType)
		{
			case(WeaponTypes.Rifle):
			case(WeaponTypes.Snipe):
			case(WeaponTypes.Knife):
			case(WeaponTypes.Gatling):
			case(WeaponTypes.Scatter):
			case(WeaponTypes.Empty):
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// 能否是延时爆炸
	/// </summary>
	public bool IsDelayExplodeEnable()
	{
		switch(WeaponType)
		{
			case(WeaponTypes.Grenade):
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// 是否是子弹型
	/// </summary>
	public bool IsBulletShot()
	{
		// Same four types as IsAccuracyDropEnable and IsAutoMagEnable.
		switch(WeaponType)
		{
			case(WeaponTypes.Rifle):
			case(WeaponTypes.Snipe):
			case(WeaponTypes.Gatling):
			case(WeaponTypes.Scatter):
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// 是否是子弹飞行
	/// </summary>
	public bool IsBulletFly()
	{
		switch(WeaponType)
		{
			case(WeaponTypes.Rpg):
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// 是否是子弹切割
	/// </summary>
	public bool IsBulletCut()
	{
		switch(WeaponType)
		{
			case(WeaponTypes.Knife):
				return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// 是否是子弹抛投
	/// </summary>
	public bool IsBulletCast()
	{
		switch(WeaponType)
		{
			case(WeaponTypes.Grenade):
				return true;
		}
		return false;
	}

	/// <summary>
	/// 能否空射
	/// </summary>
	public bool IsEmptyShot()
	{
		switch(WeaponType)
		{
			case(WeaponTypes.Empty):
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// 是否是碰撞触发型
	/// </summary>
	public bool IsColliderEnable()
	{
		switch(WeaponType)
		{
			case(WeaponTypes.Grenade):
			case(WeaponTypes.Rpg):
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// 是否自动装弹
	/// </summary>
	public bool IsAutoMagEnable()
	{
		switch(WeaponType)
		{
			case(WeaponTypes.Rifle):
			case(WeaponTypes.Snipe):
			case(WeaponTypes.Gatling):
			case(WeaponTypes.Scatter):
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// 是否开启连射摄像机震动
	/// </summary>
	public bool IsShakeCameraEnable()
	{
		switch(WeaponType)
		{
			case(WeaponTypes.Gatling):
			case(WeaponTypes.Scatter):
			case(WeaponTypes.Rifle):
				return true;
		}
		return false;
	}
	/// <summary>
	/// 是否是拿的武器
	/// </summary>
	public bool IsTakeWeapon()
	{
		switch(WeaponType)
		{
			case(WeaponTypes.Rifle):
			case(WeaponTypes.Snipe):
			case(WeaponTypes.Knife):
			case(WeaponTypes.Gatling):
			case(WeaponTypes.Scatter):
				return true;
		}
		return false;
	}
	

	
	/// <summary>
	/// 是否是第一套攻击动作类型的武器
	/// </summary>
	public bool IsAttack1()
	{
		// IsAttack1 and IsAttack2 never both return true; Grenade, Rpg and Identity return false
		// for both.
		switch(WeaponType)
		{
			case(WeaponTypes.Rifle):
			case(WeaponTypes.Knife):
			case(WeaponTypes.Gatling):
			case(WeaponTypes.Scatter):
			case(WeaponTypes.Empty):
				return true;
		}		
		return false;
	}

	/// <summary>
	/// 是否是第二套攻击动作类型的武器
	/// </summary>
	public bool IsAttack2()
	{
		switch(WeaponType)
		{
			case(WeaponTypes.Snipe):
				return true;
		}
		return false;
	}

	public bool IsCutWeapon()
	{
		switch(WeaponType)
		{
			case(WeaponTypes.Knife):
			return true;
		}
		return false;
	}
	/// <summary>
	/// 武器类型精灵
	/// </summary>
	/// <returns></returns>
	public string WeaponTypeSprite()
	{
		// Both display lookups pass WeaponType to WeaponQuality.
		return WeaponQuality.WeaponTypeSprite(WeaponType);
	}
	
	/// <summary>
	/// 武器类型名称
	/// </summary>
	public string WeaponTypeDsp()
	{
		return WeaponQuality.WeaponTypeDsp(WeaponType);
	}

	public override string ToString()
	{
		// Lists the identity, base, Max and power fields but not the Rate or equip values, so it
		// shows no level-adjusted stats.
		string data = "WeaponBaseID=" + WeaponBaseID + 
			" WeaponType=" + WeaponType +
			" Rank=" + Rank +
			" Owner=" + Owner +
			" Name=" + Name + 
			" Dsc=" + Dsc +
			" Prefab=" + Prefab +
			" Sprite=" + Sprite +
			" AnimMale=" + AnimMale +
			" AnimFemale=" + AnimFemale +
			" P0Power=" + P0Power +
			" P1Attack=" + P1Attack + 
			" P2Critical=" + P2Critical +
			" P3Rate=" + P3Rate +
			" P4Mag=" + P4Mag +
			" P5Reload=" + P5Reload +
			" P6Acc=" + P6Acc +
			" P7AccDrop=" + P7AccDrop +
			" P8AccRecover=" + P8AccRecover +
			" P9BulletSpeed=" + P9BulletSpeed +
			" P10BulletSpeedAcc=" + P10BulletSpeedAcc +
			" P11Pierce=" + P11Pierce +
			" P12Warhead=" + P12Warhead +
			" P13AttkDist=" + P13AttkDist +
			" P14Crick=" + P14Crick +
			" MaxP0Power=" + MaxP0Power +
			" MaxP1Attack=" + MaxP1Attack +
			" MaxP2Critical=" + MaxP2Critical +
			" MaxP3Rate=" + MaxP3Rate +
			" MaxP4Mag=" + MaxP4Mag +
			" MaxP5Reload=" + MaxP5Reload +
			" MaxP6Acc=" + MaxP6Acc +
			" MaxP7AccDrop=" + MaxP7AccDrop +
			" MaxP8AccRecover=" + MaxP8AccRecover +
			" MaxP11Pierce=" + MaxP11Pierce +
			" MaxP12Warhead=" + MaxP12Warhead +
			" PowerHitAtk=" + PowerHitAtk +
			" PowerHitAmount=" + PowerHitAmount;

		return data;
	}
}
