/// <summary>
/// 场景上的一个子弹
/// </summary>
using UnityEngine;
public class WeaponBulletPlayer : WeaponBulletBase {

	/// <summary>
	/// OnDead hands back both the prefab this bullet was made from and the bullet instance, so a
	/// subscriber can tell which prefab the instance belongs to. Death is the only place it is
	/// raised.
	/// </summary>
	public delegate void DeadDelegate(GameObject goPrefab, GameObject go);
	public DeadDelegate OnDead;

	/// <summary>
	/// Target of straight and cast flights, and also where Death(true) spawns the explosion. That
	/// is why cannon and cast paths overwrite it with the current position, and collisions with the
	/// contact point, before exploding.
	/// </summary>
	public Vector3 DestPoint { set; get; }
	private WeaponArmPlayer weapon;
	public WeaponArmPlayer Weapon {
		get { return weapon; }
		set { weapon = value; }
	}

	private GameObject bulletPrefab;
	public GameObject BulletPrefab {
		get { return bulletPrefab; }
		set { bulletPrefab = value; }
	}

	/// <summary>
	/// Seconds since firing, summed each frame by the fly methods. Birth and Death reset it to zero
	/// so a reused bullet starts its lifetime fresh.
	/// </summary>
	private float lifeTimed = 0;
	// 是否已经发射
	private bool isShoted = false;
	// 战机炮弹保护时间
	private float warheadLayerResetTime = 0.2f;

	void Start () {
	}

	/// <summary>
	/// Nothing moves until Shot sets isShoted. Afterwards the flight mode is chosen from the weapon
	/// data flags in the same order Shot used. Shot and cut bullets glide straight, fly bullets are
	/// driven by the rigidbody, and cast bullets glide slowly and explode on arrival.
	/// </summary>
	void Update () {
		if (!isShoted) {
			return;
		}
		if (weapon.WeaponData.IsBulletShot () || weapon.WeaponData.IsBulletCut ()) {
			BulletFly ();
		} else if (weapon.WeaponData.IsBulletFly ()) {
			CannonFly ();
		} else if (weapon.WeaponData.IsBulletCast ()) {
			CastFly ();
		}
	}

	void OnCollisionEnter(Collision col)
	{
		//以下为特殊武器的触发式死亡
		if (weapon.WeaponData.IsColliderEnable ()) {
			// Only the first contact point becomes the explosion centre. Collisions are ignored
			// entirely unless the weapon data enables collider death.
			DestPoint = col.contacts [0].point;
			Death (true);
		}
	}

	/// <summary>
	/// 直线飞行
	/// </summary>
	private void BulletFly()
	{
		// Arriving within 0.01 units ends the bullet without an explosion. For shots from the
		// weapon-fire classes, damage was already applied by their raycast, so this bullet is only
		// visual.
		if (Vector3.Distance(transform.position, DestPoint) <= 0.01f) {
			Death(false);
			return;
		}
		// Speed is the bullet-speed stat divided by 5; e.g. 500 gives 100 units per second, about
		// 1.67 units per frame at 60 fps. MoveTowards never passes DestPoint, so the arrival check
		// above is eventually met.
		float speed = weapon.WeaponData.EquipP9BulletSpeed / 5f;
		transform.position = Vector3.MoveTowards(transform.position, DestPoint, Time.deltaTime * speed);

		lifeTimed += Time.deltaTime;
		// The lifetime cap ends bullets whose target is farther than they can travel in
		// bulletLifeTime, also without exploding.
		if (lifeTimed >= weapon.bulletLifeTime) {
			Death(false);
		}
	}

	/// <summary>
	/// 炮弹飞行
	/// </summary>
	private void CannonFly()
	{
		// 生存时间当过0.2，解除本体和魔方碰撞
		lifeTimed += Time.deltaTime;
		// Once 0.2 s have passed, ResetWarheadLayer is called again on every later frame, not just
		// once.
		if (lifeTimed >= warheadLayerResetTime) {
			weapon.ResetWarheadLayer(gameObject);		
		}
		// A cannon shell has no target to reach. It explodes where it is when its lifetime runs
		// out, unless OnCollisionEnter ended it earlier.
		if (lifeTimed >= weapon.bulletLifeTime) {
			DestPoint = transform.position;
			Death(true);
		} else {
			// 生存时间没有过
			// 变速运动
			if (weapon.WeaponData.EquipP10BulletSpeedAcc > 0) {
				// A positive acceleration stat overwrites the rigidbody velocity every frame with
				// a fixed speed along forward, replacing the push from ShotFly. Zero or negative
				// leaves the physics flight untouched.
				GetComponent<Rigidbody>().velocity = transform.forward * weapon.WeaponData.EquipP10BulletSpeedAcc;
			}
		}
	}
	
	/// <summary>
	/// 投射物飞行
	/// </summary>
	private void CastFly()
	{
		// Unlike straight bullets, cast projectiles explode on arrival. DestPoint is pinned to the
		// current position so the explosion appears exactly where the projectile stopped.
		if (Vector3.Distance(transform.position, DestPoint) <= 0.01f) {
			DestPoint = transform.position;
			Death(true);
			return;
		}
		// The divisor of 50 makes a cast ten times slower than a straight bullet with the same
		// stat; e.g. 500 gives 10 units per second.
		float speed = weapon.WeaponData.EquipP9BulletSpeed / 50f;
		transform.position = Vector3.MoveTowards(transform.position, DestPoint, Time.deltaTime * speed);

		// 生存时间当过0.2，解除本体和魔方碰撞
		lifeTimed += Time.deltaTime;
		if (lifeTimed >= warheadLayerResetTime) {
			weapon.ResetWarheadLayer(gameObject);
		}
		if (lifeTimed >= weapon.bulletLifeTime) {
			DestPoint = transform.position;
			Death(true);
		}
	}

	/// <summary>
	/// 爆炸延时
	/// </summary>
	private void DelayToExplode()
	{
		float damage = 0;
		float delayTime = 0;
		// Player and merc weapons explode at once. Enemy weapons wait 3 seconds, but only when
		// their data enables delayed explosion.
		if (weapon.WeaponController.IsFriendShipWeapon()) {
			// 玩家武器无延时爆炸
		} else {
			// 敌人武器有延时爆炸
			if(weapon.WeaponData.IsDelayExplodeEnable()){
				delayTime = 3;
			}
		}
		LevelData levelData = DataCenter.instance.GetDefaultLevelData ();
		// Grenade and RPG damage comes from the default level data, split by friendly or enemy
		// side. Every other weapon type uses its own attack stat.
		switch (weapon.WeaponData.WeaponType) {
		case WeaponTypes.Grenade:
			if (weapon.WeaponController.IsFriendShipWeapon ()) {
				damage = levelData.PlayerExplodeGrenade;
			} else {
				damage = levelData.EnemyExplodeGrenade;
			}
			break;
		case WeaponTypes.Rpg:
			if (weapon.WeaponController.IsFriendShipWeapon ()) {
				damage = levelData.PlayerExplodeRpg;
			} else {
				damage = levelData.EnemyExplodeRpg;
			}
			break;
		default:
			damage = weapon.WeaponData.EquipP1Attack;
			break;
		}

		// The decal is hidden before the prefab check, so it disappears even when no explosion can
		// be spawned.
		weapon.HideDecal ();

		// 播放爆炸效果与音效
		if (weapon.goExplosionPrefab == null) {
			Debug.LogWarning("武器未设定爆炸prefab错误！" + weapon.weaponId);
			return;
		}
		// Explosion objects are fetched from a pool keyed by the weapon's explosion prefab and
		// placed at DestPoint.
		var pool = BattlePoolManager.instance.GetExplodePool(weapon.goExplosionPrefab);
		var go = pool.GetGo (weapon.goExplosionPrefab, DestPoint, Quaternion.identity);
		// 爆炸效果物体的脚本，控制着爆炸效果播放和死亡
		var explosion = go.GetComponent<ExplosionDamage>();
		// 设定是否会抖动
		explosion.ShakeExplosion = true;
		// The explosion takes the weapon's shot-ignore layer mask, the same mask the firing
		// raycasts use.
		explosion.ShotIgnore = weapon.GetShotIgnore ();
		explosion.Damage = damage;
		explosion.DelayToExplode (delayTime);
		explosion.ExplodePrefab = weapon.goExplosionPrefab;
	}

	/// <summary>
	/// 播放爆炸效果并死亡
	/// </summary>
	/// <param name="explod">If set to <c>true</c> explod.</param>
	public void Death(bool explod = false)
	{
		// The explosion is set up before OnDead fires, while DestPoint and weapon still hold this
		// shot's values. Death does not deactivate the object itself.
		if(explod){
			DelayToExplode ();
		}
		lifeTimed = 0.0f;
		if (OnDead != null) {
			OnDead(BulletPrefab, gameObject);
		}
	}
	
	/// <summary>
	/// Prepares a reused bullet. It clears the lifetime and leftover physics motion and turns off
	/// kinematic mode so ShotFly's force can act. It then activates the object at position with
	/// identity rotation.
	/// </summary>
	public void Birth(Vector3 position) {
		lifeTimed = 0;
		var rigidbd = GetComponent<Rigidbody>();
		if(rigidbd != null)
		{
			rigidbd.isKinematic = false;
			rigidbd.velocity = Vector3.zero;
			rigidbd.angularVelocity = Vector3.zero;
		}
		gameObject.SetActive(true);
		transform.position = position;
		transform.rotation = Quaternion.identity;
	}

	/// <summary>
	/// Call after Birth and, for straight and cast modes, after setting DestPoint. Only the fly
	/// mode applies a force; the other modes just let Update start moving. If no flag matches,
	/// isShoted stays false and the bullet never moves.
	/// </summary>
	public void Shot()
	{
		if (weapon.WeaponData.IsBulletShot () || weapon.WeaponData.IsBulletCut ()) {
			ShotBullet ();
		} else if (weapon.WeaponData.IsBulletFly ()) {
			ShotFly ();
		} else if (weapon.WeaponData.IsBulletCast ()) {
			ShotCast ();
		}
	}

	/// <summary>
	/// 子弹发射
	/// </summary>
	private void ShotBullet()
	{
		isShoted = true;
	}

	/// <summary>
	/// 炮弹发射
	/// </summary>
	private void ShotFly()
	{
		// A single push along forward scaled by the bullet-speed stat. After this the rigidbody
		// carries the shell, aside from the acceleration override in CannonFly.
		GetComponent<Rigidbody>().AddForce(transform.forward * weapon.WeaponData.EquipP9BulletSpeed);	
		isShoted = true;
	}

	/// <summary>
	/// 投射物发射
	/// </summary>
	private void ShotCast()
	{
		isShoted = true;
	}

	/// <summary>
	/// 计算从子弹到目标仰角
	/// </summary>
	/// <returns>The angle.</returns>
	/// <param name="targetPosition">Target position.</param>
	private float ElevationAngle(Vector3 targetPosition)
	{
		Vector3 srcPosition = transform.position;
		Vector3 delta = targetPosition - srcPosition;
		Vector3 horizontalMove = new Vector3(delta.x, 0, delta.y);
		float angle = Vector3.Angle(delta, horizontalMove);
		// Vector3.Angle is always unsigned, so the sign is restored here: the angle is negative
		// when the target is lower than the bullet.
		if (delta.y < 0)
			angle = -angle;
		return angle;
	}

	/// <summary>
	/// 计算抛物线初速度
	/// </summary>
	/// <returns>The vel.</returns>
	/// <param name="targetPosition">Target position.</param>
	/// <param name="angle">Angle.</param>
	private Vector3 BallisticVel(Vector3 targetPosition, float angle)
	{
		// Example: target 10 units away horizontally at the same height, angle 45°. tan is 1, so
		// delta becomes (10,10,0) in direction and dist stays 10. vel = sqrt(10 × 9.81 / sin 90°)
		// ≈ 9.9, returned along that 45° direction. A target below is treated as level because
		// height is clamped to 0.
		Vector3 srcPosition = transform.position;
		Vector3 delta = targetPosition - srcPosition;
		float height = delta.y;
		if (height < 0)
			height = 0;
		delta.y = 0;
		float dist = delta.magnitude;
		float ag = angle * Mathf.Deg2Rad;
		delta.y = dist * Mathf.Tan(ag);
		dist += height / Mathf.Tan(ag);
		float vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2 * ag));
		return vel * delta.normalized;
	}
}
