/*
 * Fires an enemy weapon at the player. Melee weapons damage the player when within attack
 * distance. Ranged weapons raycast from the bullet's spawn along its forward, deal damage on a
 * hit, and send a visual bullet to the hit point or the maximum-range point. A looping muzzle
 * effect can be kept in FakeMuzzle; a normal shot stops it before playing a single flash.
 */
using UnityEngine;

/// <summary>
/// 怪物武器射击
/// </summary>
public class WeaponFireEnemy : WeaponFireBase {

    public WeaponArmPlayer Weapon { get; set; }

    /// <summary>
    /// 枪口火花 持续开启
    /// </summary>
    public GameObject FakeMuzzle { get; set; }

	public WeaponFireEnemy() {
	}

	public void MakeMuzzleFire() {
		// Empty-shot and melee weapons never get a looping muzzle.
		if (Weapon.WeaponData.IsEmptyShot ()) {
			return;
		}
		if (Weapon.WeaponData.IsCutWeapon ()) {
			// 切砍
			return;
		}
		// 持续开启（切换拿起武器后不再出现）
		this.FakeMuzzle = Weapon.MakeMuzzleLoop ();
	}

	/// <summary>
	/// 停止持续枪口焰（如切换武器）
	/// </summary>
	public void StopMuzzleFire() {
		if (FakeMuzzle != null) {
			Weapon.StopMuzzleFire (FakeMuzzle);
			FakeMuzzle = null;
		}
	}

	/// <summary>
	/// 武器开火
	/// </summary>
	public bool Fire() {
		// Empty-shot weapons report failure. Melee reports success even when the player is out of
		// range.
		if (Weapon.WeaponData.IsEmptyShot ()) {
			// 空枪
			return false;
		}
		if (Weapon.WeaponData.IsCutWeapon ()) {
			// 切砍
			CutFire ();
			return true;
		}
		// 枪与弹
		if (Weapon.goBulletPrefab != null) {
			// 发射子弹
			Shot ();
		}
		// 枪口火花
		StopMuzzleFire ();
		// The loop is stopped before the one-off flash, so no loop remains after firing until
		// MakeMuzzleFire is called again.
		Weapon.MakeMuzzle ();
		return true;
    }

	/// <summary>
	/// 近战
	/// </summary> 
	private void CutFire() {

		RolePlayer player = BattleUIController.instance.GetRolePlayer ();
		Vector3 srcPosition = Weapon.transform.position;
		Vector3 destPosition = player.transform.position;

		float dist = Vector3.Distance (srcPosition, destPosition);
		// Distance is measured from the weapon to the player's root position; e.g. with range 2, a
		// player 1.5 away is hit and one 2.5 away is not.
		if (dist <= Weapon.WeaponData.P13AttkDist) {
			Weapon.CutDamage (player.gameObject, destPosition, (destPosition - srcPosition).normalized);
		}
	}

	/// <summary>
	/// 子弹
	/// </summary>
	private void Shot() {
		RolePlayer player = BattleUIController.instance.GetRolePlayer ();
		// 击中碰撞点
		Vector3 destPosition = player.GetRandomDamagePoint();
		// The random damage point is passed to GetBullet, while the hit test uses the bullet's
		// position and forward, limited to attack distance and the shot-ignore mask.
		WeaponBulletPlayer bullet = Weapon.GetBullet (destPosition);
        Ray ray = new Ray(bullet.transform.position, bullet.transform.forward);
		RaycastHit hit;
		// 是否射中
		if (Physics.Raycast(ray, out hit, Weapon.WeaponData.P13AttkDist, Weapon.GetShotIgnore())) {
			destPosition = hit.point;
			// 带杀伤目标命中打击
			Weapon.HitDamage(hit);
		} else {
			// On a miss the bullet flies to the end of the ray at full attack distance.
			destPosition = ray.origin + ray.direction * Weapon.WeaponData.P13AttkDist;
		}

		// 子弹飞向目标
		bullet.DestPoint = destPosition;
		bullet.Shot ();
		// RPG shots also show a warning in the battle UI.
		if (Weapon.WeaponData.IsRpg ()) {
			BattleUIController.instance.panelBattleControl.ShowRPGWarning ();
		}
	}
}
