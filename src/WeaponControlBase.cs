using UnityEngine;

/// <summary>
/// 武器控制脚本的基类
/// </summary>
public class WeaponControlBase : MonoBehaviour {

	/// <summary>
	/// 是玩家武器
	/// </summary>
	/// <value><c>true</c> if this weapon player owned; otherwise, <c>false</c>.</value>
	public virtual bool IsPlayerWeapon() {
		return false;
	}

	/// <summary>
	/// 是佣兵的武器
	/// </summary>
	/// <value><c>true</c> if this weapon merc owned; otherwise, <c>false</c>.</value>
	public virtual bool IsMercWeapon() {
		return false;
	}

	/// <summary>
	/// 友方武器
	/// </summary>
	/// <value><c>true</c> if this weapon is friend owned; otherwise, <c>false</c>.</value>
	public bool IsFriendShipWeapon() {
		// Mercenary weapons count as friendly, so they share the player's explosion rules.
		return IsPlayerWeapon () || IsMercWeapon ();
	}

	/// <summary>
	/// 武器持有者
	/// </summary>
	/// <value>The weapon owner.</value>
	public RoleBase WeaponOwner {
		get;set;
	}
}
