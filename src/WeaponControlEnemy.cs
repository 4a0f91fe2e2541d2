/*
 * Drives an enemy's weapon. PreLoadObj builds it once from the owner's enemy skin data, parents it
 * to weaponHand, attaches a WeaponFireEnemy and hides it. Birth then sets level and skin from the
 * same skin data and shows the weapon at the hand. The fire and muzzle methods forward straight to
 * the weapon, so PreLoadObj must run before any of them.
 */
using UnityEngine;

/// <summary>
/// 怪物的武器控制脚本
/// </summary>
public class WeaponControlEnemy : WeaponControlBase {

	public Transform weaponHand;
	public WeaponArmPlayer Weapon { get;set; }

	void Start () {
		if (weaponHand == null) {
			Debug.Log("Missing weaponHand!");
		}
	}

	void Update () {
	}

	/// <summary>
	/// 枪口火光
	/// </summary>
	public void MakeMuzzleFire() {
		Weapon.MakeMuzzleFire ();
	}

	/// <summary>
	/// 取消枪口火光
	/// </summary>
	public void StopMuzzleFire() {
		Weapon.StopMuzzleFire ();
	}

	/// <summary>
	/// 开火
	/// </summary>
	public void Fire() {
		Weapon.Fire ();
	}

	/// <summary>
	/// 复活
	/// </summary>
	public void Birth() {
		EnemySkinData skinData = WeaponOwner.SkinData as EnemySkinData;
		WeaponData data = Weapon.WeaponData;
        // The level is taken from the skin data on every Birth, and the skin is applied
        // afterwards.
        data.EquipLevel = skinData.EquipLevel;
		data.ApplySkin (skinData);

		Weapon.gameObject.SetActive (true);
		Weapon.transform.position = weaponHand.position;
		Weapon.transform.rotation = weaponHand.rotation;

		if (Weapon == null) {
			Debug.Log("Missing weapon! " + skinData.WeaponId);
		}
	}

	/// <summary>
	/// 预加载预设
	/// </summary>
	public void PreLoadObj() {
		// This guard makes preloading run once; later calls keep the existing weapon and its data.
		if(Weapon != null){
			return;
		}
		EnemySkinData skinData = WeaponOwner.SkinData as EnemySkinData;
		if (skinData.WeaponId == string.Empty) {
			// The empty-id and missing-data checks only log, and execution continues to the lines
			// below.
			Debug.Log("敌人武器ID为空错误！");
		}
		WeaponStarData starData = DataCenter.instance.GetWeaponStarData (skinData.WeaponId, true);
		if (starData == null) {
			Debug.Log("敌人未得到武器 id=" + skinData.WeaponId);
		}
		// Each enemy gets its own new WeaponData seeded from the star data's base values, and
		// Birth later adjusts that object.
		WeaponData data = new WeaponData ();
		data.CopyDataFrom (starData.WeaponBaseData);

		RoleEnemy roleEnemy = this.WeaponOwner as RoleEnemy;
		GameObject weaponObj = GameObject.Instantiate (roleEnemy.WeaponPrefab);
		Weapon = weaponObj.GetComponent<WeaponArmPlayer> ();
		Weapon.WeaponController = this;
		// The fire strategy and weapon are linked both ways: the strategy holds the weapon, and
		// the weapon holds the strategy as CurrentFire.
		WeaponFireBase fireObj = new WeaponFireEnemy ();
		fireObj.Weapon = Weapon;
		Weapon.CurrentFire = fireObj;
		Weapon.transform.parent = weaponHand;
		Weapon.WeaponData = data;
		// Hidden until Birth activates it.
		Weapon.gameObject.SetActive (false);
	}
}
