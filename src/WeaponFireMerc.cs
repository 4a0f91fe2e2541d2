/*
 * Fires a mercenary's weapon at its current shot target. Nothing fires for empty-shot weapons or
 * when the merc has no target. Otherwise one bullet per warhead is fired, each with its own
 * accuracy-perturbed ray, and muzzle, rocket and sound effects then play once. The muzzle-loop
 * methods do nothing for mercs.
 */
using UnityEngine;

/// <summary>
/// 佣兵武器射击
/// </summary>
public class WeaponFireMerc : WeaponFireBase {

	public WeaponArmPlayer Weapon { get; set; }

	/// <summary>
	/// 枪口火花 持续开启
	/// </summary>
	public void MakeMuzzleFire() {
	}
	
	/// <summary>
	/// 停止持续枪口焰（如切换武器）
	/// </summary>
	public void StopMuzzleFire() {
	}

	/// <summary>
	/// 武器开火
	/// </summary>
	public bool Fire() {
		if (!Shot ()) {
			return false;
		}
		// 枪口火花
		Weapon.MakeMuzzle ();
		// 火箭特效
		Weapon.HideRocket ();
		// 开枪声音
		Weapon.MakeSound ();
		return true;
	}

	/// <summary>
	/// 子弹
	/// </summary>
	private bool Shot() {
		if (Weapon.WeaponData.IsEmptyShot ()) {
            // 空枪
			return false;
		}
		// The weapon's owner must be a RoleMerc for this cast to yield a merc.
		RoleMerc merc = Weapon.WeaponController.WeaponOwner as RoleMerc;
		if(!merc.HasShotTarget()){
			return false;
		}
		// 击中碰撞点
		Vector3 destPosition = merc.ShotPoint();
		// 子弹数量，不是散射
		for (int index = 0; index < Weapon.WeaponData.EquipP12Warhead; ++index) {
            // Each warhead starts again from the shared target point, so one bullet's hit point
            // never carries over to the next. For example, 3 warheads give three rays and up to
            // three damage calls.
            Vector3 pointBackup = destPosition;
			WeaponBulletPlayer bullet = Weapon.GetBullet (pointBackup);
            // Accuracy is applied separately to every bullet's forward, so multi-warhead shots
            // spread apart.
            var dirForTrueShot = Weapon.AccuracyDirection(bullet.transform.forward);
            Ray ray = new Ray(bullet.transform.position, dirForTrueShot);
            RaycastHit hit;
			// 是否射中
			if (Physics.Raycast(ray, out hit, Weapon.WeaponData.P13AttkDist, Weapon.GetShotIgnore())){
                pointBackup = hit.point;
                // 带杀伤目标命中打击
                Weapon.HitDamage(hit);
			}else{
                pointBackup = ray.origin + ray.direction * Weapon.WeaponData.P13AttkDist;
			}
			// 子弹飞向目标
			bullet.DestPoint = pointBackup;
			bullet.Shot ();
		}
		return true;
	}
}
