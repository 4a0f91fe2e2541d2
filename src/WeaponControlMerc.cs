/*
 * Drives a mercenary's weapon. PreLoadObj loads the prefab named by the merc's equipped weapon
 * from Resources/Weapons, parents it to weaponHand with a WeaponFireMerc and hides it. Birth sets
 * the level, applies skin and the merc's attack discount, then shows the weapon at the hand.
 * Because IsMercWeapon returns true, IsFriendShipWeapon is true for these weapons. Their shells
 * therefore explode without delay and use player-side grenade and RPG damage.
 */
using UnityEngine;

/// <summary>
/// 佣兵的武器控制脚本
/// </summary>
public class WeaponControlMerc : WeaponControlBase {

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
	/// 是佣兵的武器
	/// </summary>
	/// <value><c>true</c> if this weapon is merc owned; otherwise, <c>false</c>.</value>
	public override bool IsMercWeapon() {
		// This override is what makes IsFriendShipWeapon true for merc weapons.
		return true;
	}

	/// <summary>
	/// 枪口火光
	/// </summary>
	public void MakeMuzzleFire() {
        Weapon.MakeMuzzleFire();	
	}

	/// <summary>
	/// 取消枪口火光
	/// </summary>
	public void StopMuzzleFire() {        
        Weapon.StopMuzzleFire();	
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
		RoleMerc roleMerc = WeaponOwner as RoleMerc;
		MercSkinData skinData = roleMerc.SkinData as MercSkinData;
		MercDataArchive mercArchive = skinData.MercArchive;
		MercData mercData = DataCenter.instance.GetMercData (mercArchive, true);
		WeaponStarData weaponStarData = mercArchive.GetEquipedWeapon ();
		WeaponData weaponData = Weapon.WeaponData;
		// 使用武器（不含皮肤效果）
		if (mercArchive.WeaponEquip) {
			WeaponDataArchive weaponArchive = DataCenter.instance.PlayerArchive.GetWeaponArchive (mercArchive.WeaponSeqID);
			weaponData.EquipLevel = weaponArchive.Level;
		} else {
			weaponData.EquipLevel = 1;
		}
		weaponData.ApplySkin (skinData);
		// The merc's attack discount is applied last, after level and skin have been set on the
		// same WeaponData.
		weaponData.Discount (mercData.AtkDiscount);
		Weapon.gameObject.SetActive (true);
		Weapon.transform.position = weaponHand.position;
		Weapon.transform.rotation = weaponHand.rotation;

		if (Weapon == null) {
			Debug.Log("Missing weapon! " + weaponStarData.WeaponID);
		}
	}

	/// <summary>
	/// 预加载预设
	/// </summary>
	public void PreLoadObj() {
		// This guard makes preloading run once per controller.
		if(Weapon != null){
			return;
		}
		RoleMerc roleMerc = WeaponOwner as RoleMerc;
		MercSkinData skinData = roleMerc.SkinData as MercSkinData;
		MercDataArchive mercArchive = skinData.MercArchive;
		WeaponStarData archiveStarData = mercArchive.GetEquipedWeapon ();
		// Both the empty-id and missing-data checks only log, and loading continues.
		if (archiveStarData.WeaponID == string.Empty) {
			Debug.Log("佣兵武器ID为空错误！");
		}
		WeaponStarData starData = DataCenter.instance.GetWeaponStarData (archiveStarData.WeaponID, true);
		if (starData == null) {
			Debug.Log("佣兵未得到武器 id=" + archiveStarData.WeaponID);
		}
		WeaponData data = new WeaponData ();
        data.CopyDataFrom(starData.WeaponBaseData);
		// The prefab name comes from the archive's equipped-weapon data, and the loaded prefab is
		// stored on the merc as WeaponPrefab before being instantiated.
		roleMerc.WeaponPrefab = Resources.Load("Weapons/" +  archiveStarData.WeaponBaseData.Prefab) as GameObject; 
		GameObject weaponObj = GameObject.Instantiate (roleMerc.WeaponPrefab);
		Weapon = weaponObj.GetComponent<WeaponArmPlayer> ();
		Weapon.WeaponController = this;
		WeaponFireBase fireObj = new WeaponFireMerc ();
		fireObj.Weapon = Weapon;
		Weapon.CurrentFire = fireObj;
		Weapon.transform.parent = weaponHand;
		Weapon.WeaponData = data;
		// Hidden until Birth activates it.
		Weapon.gameObject.SetActive (false);
	}
}
