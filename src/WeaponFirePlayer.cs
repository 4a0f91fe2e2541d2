/*
 * Fires the player's weapon along the main camera's view. After the empty-shot and fire-rate
 * checks it applies recoil and restarts the cool-down. It then casts one ray per warhead from the
 * camera, applies damage on hits and spawns visual bullets toward the hit or maximum-range point.
 * The muzzle-loop methods are empty.
 */
using UnityEngine;

/// <summary>
/// 玩家武器射击
/// </summary>
public class WeaponFirePlayer : WeaponFireBase {
    public WeaponArmPlayer Weapon { get; set; }

	public WeaponFirePlayer() {
	}
	
	public void MakeMuzzleFire() {
	}
	
	public void StopMuzzleFire() {
	}

	/// <summary>
	/// 武器开火
	/// </summary>
	public bool Fire() {
		if (Weapon.WeaponData.IsEmptyShot ()) {
			// 空枪
			return false;
		}
        // This check comes before any effect, so a call during cool-down costs nothing and the
        // caller skips ammo deduction.
        if (!Weapon.IsFireCoolDown())
        {
            // 射速没到时间
            return false;
        }
		// 1产生后坐力
        Weapon.UpdateCrick();
		// 4射击延时
        Weapon.FireCoolDown();
		// 2射击命中
		Shot();
		// 3枪口火光
		Weapon.MakeMuzzle();
		// 火箭特效
		Weapon.HideRocket();
		// 开枪声音
		Weapon.MakeSound();
		return true;
    }

	/// <summary>
	/// 子弹
	/// </summary>
	private void Shot() {
		// 子弹数量，不是散射
		for (int index = 0; index < Weapon.WeaponData.EquipP12Warhead; ++index) {
			// 子弹方向
			var bulletPos = Camera.main.transform.position;
			// Rays start at the camera rather than the muzzle, so hits follow the view centre.
			// Each warhead gets its own perturbed direction; e.g. 8 warheads give eight rays.
			Vector3 destPosition = Weapon.AccuracyDirection(Camera.main.transform.forward);
			Ray ray = new Ray(bulletPos, destPosition);
            RaycastHit hit;
			// 是否射中
			bool hitted = false;
			DamageInfo damageInfo = null;
			if (Physics.Raycast(ray, out hit, Weapon.WeaponData.P13AttkDist, Weapon.GetShotIgnore())){
				hitted = true;
				// 带杀伤目标命中打击
				damageInfo = Weapon.HitDamage(hit);
                // 击中之后弹壳的表现
                Weapon.JumpShell();
			}

            // 看看是不是子弹时间自动杀死的,是的，那么子弹不飞行
            if (damageInfo != null && damageInfo.IsBulletTimeKill)
            {
                // A bullet-time kill skips only this warhead's visual bullet; the remaining
                // warheads still fire.
                continue;
            }

            // Without a bullet prefab, hits still deal damage but no bullet is shown.
            if (Weapon.goBulletPrefab != null)
            {
                // 计算最终位置
                Vector3 pos = Vector3.zero;
                if (hitted)
                {
                    pos = hit.point;
                }
                else
                {
                    // On a miss the visual bullet aims at the ray's end at full attack distance.
                    pos = ray.origin + ray.direction * Weapon.WeaponData.P13AttkDist;
                }

                WeaponBulletPlayer bullet = Weapon.GetBullet(pos);
                // 飞行子弹
                bullet.Shot();
            }
		}
	}
}
