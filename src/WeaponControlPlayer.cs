/*
 * Manages the player's weapons. PreLoadObj instantiates four slot weapons from the player
 * archive's sequence ids under weaponHand, all hidden, and a fifth slot holds a try weapon created
 * on demand. ChangeWeapon hides the old weapon, shows the new one and raises OnGunChanged.
 * WeaponShot fires the current weapon, charges stock for RPGs and grenades, and reports ammo
 * through OnGunBulletChanged. CurrentWeapon starts null, so PreLoadObj and then Birth or a
 * ChangeWeapon must run before ChangeMag, HasBullet() or WeaponShot.
 */
using UnityEngine;

/// <summary>
/// 玩家身上的武器控制脚本
/// </summary>
public class WeaponControlPlayer : WeaponControlBase {
	
	// 切换武器时的委托
	public delegate void GunChangeDelegate(WeaponArmPlayer currentWeapon);
	/// <summary>
	/// Raised on every ChangeWeapon call, including a switch to the weapon already in use, so the
	/// UI can refresh.
	/// </summary>
	public GunChangeDelegate OnGunChanged;

	// 射击时，子弹改变是的委托
	public delegate void GunBulletDelegate(int BulletsLeft, int bulletsMax);
	/// <summary>
	/// Receives bullets left and magazine size; ChangeGunBullet is the only caller.
	/// </summary>
	public GunBulletDelegate OnGunBulletChanged;

	// 武器挂载节点
	public Transform weaponHand;

	/// <summary>
	/// 是否使用金色武器 (无限制子弹)
	/// </summary>
	/// <value><c>true</c> if this instance is use default gold weapon; otherwise, <c>false</c>.</value>
	public bool IsUseDefaultGoldWeapon { set; get; }

	/// <summary>
	/// Slots one to four match the archive's WeaponSeqID1 to WeaponSeqID4 through
	/// QueryWeaponBySeqID; weapon5 matches TryWeaponSeqID.
	/// </summary>
	private WeaponArmPlayer weapon1 = null;
	private WeaponArmPlayer weapon2 = null;
	private WeaponArmPlayer weapon3 = null;
	private WeaponArmPlayer weapon4 = null;
	private WeaponArmPlayer weapon5 = null;

	/// <summary>
	/// 当前使用的武器
	/// </summary>
	/// <value>The current weapon.</value>
	public WeaponArmPlayer CurrentWeapon { get;set; }

	/// <summary>
	/// 快捷切换的武器
	/// </summary>
	/// <value>The take weapon.</value>
	public WeaponArmPlayer TakeWeapon { get;set; }

	/// <summary>
	/// Always slot one, whatever is currently held.
	/// </summary>
	public WeaponArmPlayer DefaultWeapon { get{return weapon1;} }
	// Use this for initialization
	void Awake () {
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// 是玩家武器
	/// </summary>
	/// <value><c>true</c> if this weapon is player owned; otherwise, <c>false</c>.</value>
	public override bool IsPlayerWeapon() {
		return true;
	}

	/// <summary>
	/// 预加载预设
	/// </summary>
	public void PreLoadObj() {
        Debug.Log("加载玩家武器控制组件！+");

        if (weaponHand == null)
        {
            Debug.Log("Missing weaponHand!");
        }

        // Each id is resolved through the archive and loaded hidden, so every id must name an
        // existing weapon archive.
        weapon1 = LoadWeapon(DataCenter.instance.PlayerArchive.WeaponSeqID1, weaponHand);
        weapon2 = LoadWeapon(DataCenter.instance.PlayerArchive.WeaponSeqID2, weaponHand);
        weapon3 = LoadWeapon(DataCenter.instance.PlayerArchive.WeaponSeqID3, weaponHand);
        weapon4 = LoadWeapon(DataCenter.instance.PlayerArchive.WeaponSeqID4, weaponHand);
		// Any try weapon is dropped; ChangeTryWeapon builds one again when needed.
		weapon5 = null;
        Debug.Log("加载玩家武器控制组件！-");
    }

	/// <summary>
	/// 复活
	/// </summary>
	public void Birth() {
		// Gold-weapon mode switches to the try weapon, otherwise to the archive's main weapon.
		// ChangeMag then fills the magazine of whichever weapon became current.
		if (IsUseDefaultGoldWeapon) {
			ChangeUnchartedWeapon ();
		} else {
			// 把目前选择的武器初始化
			WeaponDataArchive data = DataCenter.instance.GetMainWeaponArchive ();
			// 先切换为选中的武器
			ChangeWeapon (data.SeqID);
		}
		ChangeMag ();
	}

	/// <summary>
	/// 加载武器
	/// </summary>
	/// <returns>The weapon.</returns>
	/// <param name="weaponSeqID">Weapon seq I.</param>
	/// <param name="hand">Hand.</param>
	private WeaponArmPlayer LoadWeapon(string weaponSeqID, Transform hand) {
		WeaponDataArchive archive = DataCenter.instance.PlayerArchive.GetWeaponArchive(weaponSeqID);
		return LoadWeapon (archive, hand);
	}

	private WeaponArmPlayer LoadWeapon(WeaponDataArchive archiveData, Transform hand) {
		// 初始化数据
		WeaponData data = new WeaponData ();
		// Data is built in layers: star base values, then archive level, default player skin,
		// default role data and total equipment data.
		data.CopyDataFrom(DataCenter.instance.GetWeaponStarData(archiveData.WeaponID, true).WeaponBaseData);
		data.EquipLevel = archiveData.Level;
		data.ApplySkin (DataCenter.instance.GetDefaultPlayerSkinData ());
		data.ApplyRoleData (DataCenter.instance.GetDefaultRoleData());
		data.ApplyEquipData (DataCenter.instance.PlayerArchive.RoleData.TotalData.TotalEquipData);
		GameObject prefab = Resources.Load("Weapons/" + data.Prefab) as GameObject;
		GameObject weaponObj = (GameObject)GameObject.Instantiate (prefab, hand.position, hand.rotation);
		// 控制武器
		WeaponArmPlayer weapon = weaponObj.GetComponent<WeaponArmPlayer> ();
		weapon.WeaponController = this;
		// 武器命中层
		WeaponFireBase fireObj = new WeaponFirePlayer ();
		fireObj.Weapon = weapon;
		weapon.CurrentFire = fireObj;
		weapon.transform.parent = hand;
		weapon.WeaponArchive = archiveData;
		weapon.WeaponData = data;
		// 保证枪械模型的缩放正确
		weaponObj.transform.localScale = prefab.transform.localScale;
		// 默认子弹
		if (data.IsAutoMagEnable ()) {
			weapon.BulletsLeft = data.EquipP4Mag;
		} else {
			// 枪械外其他子弹
			switch (data.WeaponType) {
			case WeaponTypes.Rpg:
				weapon.BulletsLeft = DataCenter.instance.PlayerArchive.Rpg;
				break;
			case WeaponTypes.Grenade:
				weapon.BulletsLeft = DataCenter.instance.PlayerArchive.Grenade;
				break;
			default:
				break;
			}
		}
		// Hidden until ChangeWeapon activates it.
		weaponObj.SetActive (false);
		return weapon;
	}

	// 通过seqID查询武器
	private WeaponArmPlayer QueryWeaponBySeqID(string weaponSeqID) {
		// The id is compared against the archive ids in slot order, so if two slots share an id
		// the earlier slot wins. An unknown id is logged and null is returned.
		if (weaponSeqID == DataCenter.instance.PlayerArchive.WeaponSeqID1) {
			return weapon1;
		} else if (weaponSeqID == DataCenter.instance.PlayerArchive.WeaponSeqID2) {
			return weapon2;
		} else if (weaponSeqID == DataCenter.instance.PlayerArchive.WeaponSeqID3) {
			return weapon3;
		} else if (weaponSeqID == DataCenter.instance.PlayerArchive.WeaponSeqID4) {
			return weapon4;
        }
        else if (weaponSeqID == DataCenter.instance.PlayerArchive.TryWeaponSeqID)
        {
            return weapon5;
        }
        Debug.Log("无法切换到未知枪械！" + weaponSeqID);
		return null;
	}

	// =============外面接口======================

	/// <summary>
	/// 使用快捷切换武器
	/// </summary>
	public void UseTakeWeapon() {
		ChangeWeapon (TakeWeapon);
	}

	/// <summary>
	/// 改变快捷武器
	/// </summary>
	public void ChangeTakeWeapon() {
		// Switches to weapon2 when the quick weapon is weapon1, otherwise to weapon1. TakeWeapon
		// itself only changes if the chosen weapon is flagged as a take weapon.
		if (TakeWeapon == weapon1) {
			ChangeWeapon (weapon2);
		} else {
			ChangeWeapon (weapon1);
		}
	}

	public bool IsUsingTutorialWeapon() {
		// Every try weapon counts here, not only the tutorial one, since all of them live in
		// weapon5.
		return this.CurrentWeapon == this.weapon5;
	}

	// 教学武器（等级15）
	public void ChangeTutorialWeapon() {
		ChangeTryWeapon("1400108", 15);
	}

	/// <summary>
	/// 埃及的DLC1 职业兰开斯特 武器1级 无限制子弹
	/// </summary>
	public void ChangeUnchartedWeapon() {
		ChangeTryWeapon("1400206", 1);
	}

	/// <summary>
	/// 更换试用武器
	/// </summary>
	/// <param name="weaponID">Weapon I.</param>
	/// <param name="weaponLevel">Weapon level.</param>
	public void ChangeTryWeapon(string weaponID, int weaponLevel) {
		// The existing try weapon is reused when id and level both match; otherwise a newly loaded
		// weapon replaces it in weapon5.
		if (!IsWeaponTrying (weaponID, weaponLevel)) {
			this.weapon5 = LoadTryWeapon (weaponID, weaponLevel);
		}
		ChangeWeapon (this.weapon5);
	}

	/// <summary>
	/// 是否在试用给定的武器
	/// </summary>
	/// <returns><c>true</c>, if weapon trying was ised, <c>false</c> otherwise.</returns>
	/// <param name="weaponID">Weapon I.</param>
	/// <param name="weaponLevel">Weapon level.</param>
	private bool IsWeaponTrying(string weaponID, int weaponLevel) {
		// Both fields must match; e.g. a level-15 try weapon is not reused for the same id at
		// level 1.
		if(this.weapon5 != null && this.weapon5.WeaponArchive.WeaponID == weaponID && this.weapon5.WeaponArchive.Level == weaponLevel){
			return true;
		}
		return false;
	}

	/// <summary>
	/// 加载试用武器
	/// </summary>
	/// <returns>The try weapon.</returns>
	/// <param name="weaponID">Weapon I.</param>
	/// <param name="weaponLevel">Weapon level.</param>
	private WeaponArmPlayer LoadTryWeapon(string weaponID, int weaponLevel) {
		WeaponDataArchive tutorialWeaponArchive = new WeaponDataArchive();
		// The archive is keyed by TryWeaponSeqID, so QueryWeaponBySeqID resolves this weapon to
		// slot five.
		tutorialWeaponArchive.CreateArchive (DataCenter.instance.PlayerArchive.TryWeaponSeqID, weaponID, 1, weaponLevel, true, false);
		return LoadWeapon (tutorialWeaponArchive, this.weaponHand);
	}

	/// <summary>
	/// 切换当前的武器名
	/// </summary>
	/// <param name="weaponSeqID">Weapon seq I.</param>
	public void ChangeWeapon(string weaponSeqID) {
		ChangeWeapon (QueryWeaponBySeqID (weaponSeqID));
	}

	/// <summary>
	/// 切换当前的武器
	/// </summary>
	/// <param name="destWeapon">Destination weapon.</param>
	public void ChangeWeapon(WeaponArmPlayer destWeapon) {
		// Switching to the weapon already held changes nothing but refreshes the UI.
		if (CurrentWeapon == destWeapon) {
			// 刷新ui
			if(OnGunChanged != null){
				OnGunChanged(CurrentWeapon);
			}
			return;
		}
		WeaponArmPlayer scrWeapon = CurrentWeapon;
		CurrentWeapon = destWeapon;
		// 同时将武器赋值到快捷栏中
		if (destWeapon.WeaponData.IsTakeWeapon ()) {
			this.TakeWeapon = destWeapon;
		}
		// The old weapon is hidden before the new one is shown.
		if (scrWeapon != null) {
			scrWeapon.gameObject.SetActive (false);
			scrWeapon = null;
		}
		CurrentWeapon.gameObject.SetActive (true);
		// 设置弹药量
		if (CurrentWeapon.WeaponData.IsAutoMagEnable ()) {
			ChangeGunBullet ();
		}
		Debug.Log("换枪 插槽=" + CurrentWeapon.WeaponArchive.EquipNo + " 武器=" + CurrentWeapon.WeaponData.WeaponType.ToString());
		// 刷新ui
		if(OnGunChanged != null){
			OnGunChanged(CurrentWeapon);
		}
	}

	public void ChangeMag() {
		// Refills the current weapon to its magazine size whatever its type; e.g. 5 of 30 becomes
		// 30. The UI is then notified.
		CurrentWeapon.BulletsLeft = CurrentWeapon.WeaponData.EquipP4Mag;
		ChangeGunBullet ();
	}

	// 武器换弹！
	public void UpdateBullet(string weaponSeqID, int num) {
		// Overwrites the count of the weapon found by sequence id with num.
		QueryWeaponBySeqID (weaponSeqID).BulletsLeft = num;
	}

	// 是否还有子弹
	public bool HasBullet(string weaponSeqID) {
		return QueryWeaponBySeqID (weaponSeqID).BulletsLeft > 0;
	}

	// 是否还有子弹
	public bool HasBullet() {
		return CurrentWeapon.BulletsLeft > 0;
	}

	// 枪械射击	
	public bool WeaponShot() {
		// If the weapon's Fire returns false, nothing is deducted and the camera does not shake.
		bool fireSucc = CurrentWeapon.Fire ();
		if (!fireSucc) {
			return false;
		}

		// 扣除数据
		switch (CurrentWeapon.WeaponData.WeaponType) {
		case WeaponTypes.Rpg:
			// RPG
			DataCenter.instance.CostGoods("61002", 1, GoodsCostReasons.Battle);
			CurrentWeapon.BulletsLeft = DataCenter.instance.PlayerArchive.Rpg;
			break;
		case WeaponTypes.Grenade:
			DataCenter.instance.CostGoods("61001", 1, GoodsCostReasons.Battle);
			CurrentWeapon.BulletsLeft = DataCenter.instance.PlayerArchive.Grenade;
			break;
		default:
			break;
		}

		// 射击时，枪身数据变更
		if (CurrentWeapon.WeaponData.IsAutoMagEnable ()) {
			// Infinite weapons keep their count while others lose one, e.g. 12 becomes 11. In both
			// cases the UI is notified.
			if(this.CurrentWeapon.IsInfiniteBullet()){
				// 无限子弹
			}else{
				CurrentWeapon.BulletsLeft -= 1;
			}
			ChangeGunBullet ();
		}

		if (CurrentWeapon.WeaponData.IsShakeCameraEnable ()) {
			ShakeCamera ();
		}
		return true;
	}

	/// <summary>
	/// 更换子弹
	/// </summary>
	private void ChangeGunBullet()
	{
		if(OnGunBulletChanged != null){
            OnGunBulletChanged(CurrentWeapon.BulletsLeft, CurrentWeapon.WeaponData.EquipP4Mag);
		}
	}

	/// <summary>
	/// 开枪后，摄像机会抖动
	/// </summary>
	private void ShakeCamera() {
		// The shake only happens when the camera manager provides a shot-shake component.
		CameraShakeShot shakeShot = CameraManager.instance.ShotShake;
		if (shakeShot == null) {
			return;
		}
		shakeShot.StartShaking (CameraManager.instance.ShotShakeAngle, CameraManager.instance.ShotShakeRecover);
	}

	/// <summary>
	/// 光火蓄力特效
	/// </summary>
	public void ReadyCannonShot() {
		CurrentWeapon.ReadyCannonShot ();
	}
}
