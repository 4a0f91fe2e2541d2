/*
 * Weapon arm component that holds a weapon's prefabs, timing and tuning values and passes Fire and
 * muzzle calls on to CurrentFire. It also supplies the helpers the firing logic uses: fire-rate
 * gating, accuracy spread, batched critical scheduling, instant damage with hit effects, pooled
 * muzzle, shell, hit and bullet objects, and the missile-warning decal. Start builds the per-side
 * layer masks and loads the decal prefab, so WeaponData and WeaponController must be assigned
 * before it runs. Pooled objects are keyed by their prefab in BattlePoolManager and go back to
 * their pool through dead-timer or bullet OnDead callbacks.
 */
using ch.sycoforge.Decal;
using UnityEngine;
using System.Collections;

public class WeaponArmPlayer : WeaponArmBase 
{
    public string weaponId;
    public Transform bulletBirthPoint;
    public GameObject goBulletPrefab;
    public float crosshairWidth;

    public Transform shellBirthPoint;
    public GameObject goShellPrefab;
    public GameObject goHitBodyPrefab;
    public GameObject goHitBlockPrefab;
    public GameObject goMuzzlePrefab;
    public Transform muzzleBirthPoint;
    public Transform aimIKSolver;
    public Transform rocket;

    /// <summary>
    /// The three ignore masks are built in Start as the inverse of the layers a side must not hit,
    /// so a raycast using one includes every other layer.
    /// </summary>
    private LayerMask decalLayer;
    private LayerMask userShotIgnore;
    private LayerMask mercShotIgnore;
    private LayerMask enemyShotIgnore;

    public AudioClip fireSound;

    private GameObject goDecalPrefab;
    private GameObject goDecal;
    [Tooltip("导弹警告贴纸prefab文件名")]
    public string prebNamePlayerSendDecal = "Widgets/Prefab_Efx_Decal03";
    public string prebNameEnemySendDecal = "Widgets/Prefab_Efx_Decal04";

    public GameObject goExplosionPrefab;

    public WeaponDataArchive weaponArchiveData;
    public WeaponData weaponData;

    private int bulletsLeft;

    public float FireTime{ get; set; }
    public float FireTimed{ get; set; }
    public Vector3 bulletBirthOffset = Vector3.zero;
    public float CurrentAcc{ get; set; }
    public float bulletLifeTime = 1.0f;
    public float shellLifeTime = 0.5f;
    public float hitBodyTime = 0.5f;
    public float hitBlockTime = 0.5f;
    public float muzzleTime = 0.2f;

    public WeaponControlBase WeaponController { get; set; }
    public WeaponFireBase CurrentFire { get; set; }

    public LayerMask GetShotIgnore()
    {
        // Player weapons are checked first, then mercenary weapons; every other owner uses the
        // enemy mask.
        if (WeaponController.IsPlayerWeapon ()) {
            return userShotIgnore;
        } else if (WeaponController.IsMercWeapon ()) {
            return mercShotIgnore;
        } else {
            return enemyShotIgnore;
        }
    }

    public WeaponDataArchive WeaponArchive
    {
        get { return weaponArchiveData; }
        set { weaponArchiveData = value; }
    }

    public WeaponData WeaponData
    {
        get { return weaponData; }
        set { weaponData = value; }
    }

    public int BulletsLeft
    {
        get { return bulletsLeft; }
        set { bulletsLeft = value; }
    }

    public int PowerHitCount{ get; set; }
    public int ShotCountTotal{ get; set; }
    public int ShotCrickTotal{ get; set; }
    public bool IsShotCrick{ get; set; }

    int layerWarhead;
    int layerWarheadEnemy;
    int layerWarheadPlayer;

    void Start()
    {
        layerWarhead = LayerMask.NameToLayer ("Warhead");
        layerWarheadEnemy = LayerMask.NameToLayer ("WarheadEnemy");
        layerWarheadPlayer = LayerMask.NameToLayer ("WarheadPlayer");
        decalLayer = (LayerMask)LayerMask.GetMask ("GroundLayer");
        userShotIgnore = (LayerMask)LayerMask.GetMask ("Player","Bullet","WarheadPlayer");
        userShotIgnore = ~userShotIgnore.value;

        // Mercenaries also skip hostages and both neutral and player warheads, while the player
        // mask still allows hitting Hostage and neutral Warhead layers.
        mercShotIgnore = (LayerMask)LayerMask.GetMask ("Player", "Hostage","Bullet","Warhead","WarheadPlayer");
        mercShotIgnore = ~mercShotIgnore.value;

        enemyShotIgnore = (LayerMask)LayerMask.GetMask ("Enemy","Hostage","Bullet","Warhead","WarheadEnemy");
        enemyShotIgnore = ~enemyShotIgnore.value;

        // A decal prefab is loaded only for weapons with warnings enabled; friendly and enemy
        // shots use different decal resources.
        if (this.WeaponData.IsWarnEnable ()) {
            if (WeaponController.IsFriendShipWeapon ()) {
                goDecalPrefab =  Resources.Load(prebNamePlayerSendDecal) as GameObject;
            } else {
                goDecalPrefab =  Resources.Load(prebNameEnemySendDecal) as GameObject;
            }
        }

        // Example: EquipP3Rate 5 gives FireTime 0.2 seconds between shots; a rate of 0 falls back
        // to 0.01 seconds.
        if (this.WeaponData.EquipP3Rate != 0) {
            FireTime = 1.0f / this.WeaponData.EquipP3Rate;
        } else {
            FireTime = 0.01f;
        }
        // Starting above FireTime makes the first shot available immediately.
        FireTimed = FireTime + 1;
    }

    void Update()
    {
        //准星扩张收缩
        CurrentAcc = Mathf.Lerp(CurrentAcc,this.WeaponData.EquipP6Acc,this.WeaponData.EquipP8AccRecover*Time.deltaTime);
        crosshairWidth = this.WeaponData.EquipP6Acc - CurrentAcc;

        //射击间隔
        FireTimed += Time.deltaTime;
    }

    //转成展示模式模型
    public void ShowMode()
    {
        // Removes only this component, leaving the model and its other components for display.
        Destroy (this);
    }

    //火箭发射动作
    public void ReadyCannonShot()
    {
        if (rocket != null) {
            rocket.gameObject.SetActive (true);
        }
    }

    //暴击计算
    public void UpdateCrick()
    {
        //是否暴击
        IsShotCrick = false;
        // Crits are scheduled in batches of 20 shots: P14Crick percent of 20, floored, is the crit
        // quota per batch. Example: P14Crick 25 gives 5 crits in every 20 shots. ShotCountTotal
        // and ShotCrickTotal persist across calls.
        if (!this.WeaponData.IsCrickEnable ()) {
            return;
        }

        ShotCountTotal++;
        int batchAmount = 20;
        int shotCrickTotal = Mathf.FloorToInt (this.WeaponData.P14Crick*batchAmount/100.0f);
        int batchN = ShotCountTotal / batchAmount;
        int batchLeft = ShotCountTotal%batchAmount;
        // The 20th shot of a batch is counted as the last shot of that batch, not the first of the
        // next: ShotCountTotal 20 gives batchN 0 and batchLeft 20.
        if (batchLeft == 0) {
            batchN--;
            batchLeft = batchAmount;
        }
        // Crits already scored in the current batch, from the running total minus full quotas for
        // completed batches.
        int batchCrickLeft = ShotCrickTotal - batchN*shotCrickTotal;
        int batchShotLeft = batchAmount - batchLeft;

        int crickLeft = shotCrickTotal - batchCrickLeft;
        if (crickLeft > 0) {
            // While enough shots remain to meet the quota, each shot rolls with chance quota/20;
            // otherwise the crit is forced. Example: quota 5 with 1 crit so far on shot 17 leaves
            // 4 owed and 3 shots after this one, so this shot is forced to crit.
            if (batchShotLeft >= crickLeft) {
                int r = UnityEngine.Random.Range (0,batchAmount);
                if (shotCrickTotal > r) {
                    IsShotCrick = true;
                }
            } else {
                IsShotCrick = true;
            }
        }
        if (IsShotCrick) {
            ShotCrickTotal++;
            batchCrickLeft++;
        }
    }

    //射击间隔
    public bool IsFireCoolDown()
    {
        // Paired with FireCoolDown, which the caller invokes after a shot to restart the interval.
        if (FireTimed < FireTime) {
            return false;
        }
        return true;
    }
    public void FireCoolDown()
    {
        FireTimed = 0;
    }

    public void MakeMuzzle()
    {
        if (goMuzzlePrefab != null) {
            // One-shot flash: the pooled object returns to the muzzle pool after muzzleTime
            // through OnMuzzleDead.
            ReusePool pool = BattlePoolManager.instance.GetMuzzlePool (goMuzzlePrefab);
            GameObject goNew = pool.GetGo (goMuzzlePrefab, muzzleBirthPoint.position, muzzleBirthPoint.rotation);
            TriggerTimer timer = goMuzzlePrefab.AddDeadTimer (goNew, muzzleTime);
            timer.OnTriggerDone = OnMuzzleDead;
        }
    }
    private void OnMuzzleDead(GameObject prefab, GameObject go)
    {
        StopMuzzleFire (prefab, go);
    }
    /// <summary>
    /// Looping flash with no dead timer; the caller keeps the returned object and ends it with
    /// StopMuzzleFire, and gets null when there is no muzzle prefab.
    /// </summary>
    public GameObject MakeMuzzleLoop()
    {
        GameObject goNew = null;
        if (goMuzzlePrefab != null) {
            ReusePool pool = BattlePoolManager.instance.GetMuzzlePool (goMuzzlePrefab);
            goNew = pool.GetGo (goMuzzlePrefab, muzzleBirthPoint.position, muzzleBirthPoint.rotation);
        }
        return goNew;
    }
    public void StopMuzzleFire(GameObject go)
    {
        StopMuzzleFire (goMuzzlePrefab, go);
    }
    private void StopMuzzleFire(GameObject prefab, GameObject go)
    {
        if (prefab == null || go == null) {
            return;
        }
        ReusePool poolMuzzle = BattlePoolManager.instance.GetMuzzlePool (prefab);
        poolMuzzle.DeadGo (go);
    }
    public void HideRocket()
    {
        // Hides the loaded rocket model only for warhead weapons, the counterpart of
        // ReadyCannonShot.
        if (WeaponData.IsWarheadEnable() && rocket != null) {
            rocket.gameObject.SetActive (false);
        }
    }

    public void MakeSound()
    {
        // Needs an AudioSource on this object; PlayOneShot lets rapid shots overlap.
        AudioSource audio = GetComponent<AudioSource> ();
        audio.PlayOneShot(fireSound);
    }

    //制造枪口火光
    public void MakeMuzzleFire()
    {
        CurrentFire.MakeMuzzleFire ();
    }
    //开枪 - 返回是否成功射击
    public bool Fire()
    {
        return CurrentFire.Fire ();
    }
    public void StopMuzzleFire()
    {
        CurrentFire.StopMuzzleFire ();
    }

    //根据准星精度偏移射击方向
    public Vector3 AccuracyDirection(Vector3 direction)
    {
        // When CurrentAcc is within 0.5 of EquipP6Acc, the shot goes exactly along direction;
        // otherwise spread is (100 - CurrentAcc) / 1000. Example: CurrentAcc 60 gives 0.04, so x
        // moves by up to ±0.02 and y and z by up to ±0.04. Either way the shot lowers CurrentAcc
        // by EquipP7AccDrop, floored at 0.
        Vector3 dir = direction;
        if (this.WeaponData.IsAccuracyDropEnable ()) {
            if (Mathf.Abs (CurrentAcc - this.WeaponData.EquipP6Acc) < 0.5f) {
                CurrentAcc -= this.WeaponData.EquipP7AccDrop;
                if (CurrentAcc <= 0) {
                    CurrentAcc = 0;
                }
            } else {
                float spread = (100.0f - CurrentAcc) / 1000.0f;
                dir.x += UnityEngine.Random.Range (-spread*0.5f, spread*0.5f);
                dir.y += UnityEngine.Random.Range (-spread, spread);
                dir.z += UnityEngine.Random.Range (-spread, spread);
                CurrentAcc -= this.WeaponData.EquipP7AccDrop;
                if (CurrentAcc <= 0) {
                    CurrentAcc = 0;
                }
            }
        }
        return dir;
    }

    //创建看不见的伤害
    public DamageInfo CutDamage(GameObject hitObj ,Vector3 hitPoint,Vector3 hitDirection)
    {
        // Damage for hits found without a raycast: no decal and no warhead check, unlike
        // HitDamage.
        return MakeDamage (hitObj, hitPoint, hitDirection);
    }
    //射线碰撞击中的伤害
    public DamageInfo HitDamage(RaycastHit hit)
    {
        // The decal is placed before damage is applied, so it appears even when the weapon deals
        // no instant damage.
        if (WeaponData.IsWarnEnable()) {
            ShowDecal (hit);
        }
        GameObject hitObj = hit.collider.gameObject;
        DamageInfo di = MakeDamage (hitObj, hit.point, hit.normal);
        //击中警告装置
        MakeWarheadDamage(hitObj);
        return di;
    }
    //击中警告装置
    private void MakeWarheadDamage(GameObject hitObj)
    {
        if (hitObj == null) {
            return;
        }
        // Only objects on one of the three warhead layers count; shooting one stops that missile
        // where it is and clears the RPG warning.
        if (hitObj.layer != layerWarhead 
            && hitObj.layer != layerWarheadPlayer
            && hitObj.layer != layerWarheadEnemy) {
            return;
        }
        WeaponBulletPlayer bullet = hitObj.GetComponent<WeaponBulletPlayer> ();
        bullet.DestPoint = bullet.transform.position;
        bullet.Death (true);

        BattleUIController.instance.panelBattleControl.StopRPGWarning ();
    }

    //击中/射线找到碰撞体产生伤害
    private DamageInfo MakeDamage (GameObject hitObj ,Vector3 hitPoint,Vector3 hitDirection)
    {
        DamageInfo damageInfo = null;
        // Weapons without instant damage return null here and play no hit effect.
        if (!WeaponData.IsInstantDamage ()) {
            return damageInfo;
        }

        HpDamage hd = null;
        DamageTypes damageTypes = DamageTypes.DamageBody;
        // Head colliders are tagged children, so HpDamage is searched up the parents. Body hits
        // roll a critical: Random.Range(0, 100) returns 0 to 99, so EquipP2Critical 10 matches 11
        // of the 100 values.
        if (hitObj.CompareTag ("RoleHead")) {
            hd = hitObj.GetComponentInParent<HpDamage> ();
            damageTypes = DamageTypes.DamageHead;
        } else {
            hd = hitObj.GetComponent<HpDamage> ();
            if (this.WeaponData.EquipP2Critical >= UnityEngine.Random.Range (0, 100)) {
                damageTypes = DamageTypes.DamageCritical;
            } else {
                damageTypes = DamageTypes.DamageBody;
            }
        }
        GameObject goHitPrefab = null;
        // Colliders without HpDamage take no damage and get the block effect.
        if (hd == null) {
            goHitPrefab = goHitBlockPrefab;
        }else{
            bool isBlood = false;
            RoleBase rb = hd.gameObject.GetComponent<RoleBase> ();
            // Blood is shown only for role types that allow it and for victims that are not
            // already dead.
            if (RoleData.IsBloodEffect (rb.SkinData.RoleType) && !hd.IsDeath) {
                isBlood = true;
            }

            if (isBlood) {
                goHitPrefab = goHitBodyPrefab;
            } else {
                goHitPrefab = goHitBlockPrefab;
            }

            //关联技能百分比减免伤害
            PanelSkillMerc panelSkill = BattleUIController.instance.panelBattleControl.panelSkillMerc;
            float hurtPercent = panelSkill.ApplySkillEffect (WeaponController.WeaponOwner.SkinData.RoleType, rb.SkinData.RoleType);

            damageInfo = new DamageInfo ();
            damageInfo.Weapon = this;
            // Example: EquipP1Attack 50 and hurtPercent 0.9 give 45. The head, body or critical
            // type is passed on in DamageType and does not change TotalAttack here.
            damageInfo.TotalAttack = Mathf.FloorToInt (this.WeaponData.EquipP1Attack*hurtPercent);
            damageInfo.DamageType = damageTypes;
            damageInfo.HitPoint = hitPoint;
            damageInfo.GoVictim = hd.gameObject;
            damageInfo.GoHitPrefab = goHitPrefab;
            damageInfo.HitDirection = hitDirection;
            hd.TakeDamage (damageInfo);
        }

        // When TakeDamage marks a bullet-time kill, every active effect from that hit prefab's
        // pool is recycled and no new one is played; otherwise the effect plays at the hit point,
        // including on plain block hits.
        if (damageInfo != null && damageInfo.IsBulletTimeKill) {
            if (goHitPrefab != null) {
                ReusePool hitPool = BattlePoolManager.instance.GetHitPool (goHitPrefab);
                hitPool.DeadAllGo ();
            }
        } else {
            PlayHitEffect (goHitPrefab, hitPoint, hitDirection);
        }
        
        return damageInfo;
    }
    //击中点产生击中粒子(足迹1：粒子)
    public void PlayHitEffect(GameObject goHitPrefab ,Vector3 hitPoint,Vector3 hitDirection)
    {
        if (goHitPrefab != null) {
            ReusePool hitPool = BattlePoolManager.instance.GetHitPool (goHitPrefab);
            // The effect's up axis is turned to face hitDirection, which is the surface normal for
            // raycast hits, and the object is recycled after hitBlockTime for body and block
            // effects alike.
            GameObject goNew = hitPool.GetGo (goHitPrefab, hitPoint, Quaternion.FromToRotation (Vector3.up, hitDirection));
            TriggerTimer timer = goHitPrefab.AddDeadTimer (goNew, hitBlockTime);
            timer.OnTriggerDone = OnHitDead;
        }
    }
    private void OnHitDead(GameObject prefab, GameObject go)
    {
        ReusePool hitPool = BattlePoolManager.instance.GetHitPool (prefab);
        hitPool.DeadGo (go);
    }

    //弹壳喷出
    public void JumpShell()
    {
        if (goShellPrefab == null) {
            return;
        }
        PlayBulletShell ();
    }

    //弹壳喷出
    private void PlayBulletShell()
    {
        // The shell spawns at shellBirthPoint and returns to the shell pool after shellLifeTime
        // through OnShellDead.
        ReusePool shellPool = BattlePoolManager.instance.GetShellPool (goShellPrefab);
        GameObject goNew = shellPool.GetGo (goShellPrefab, shellBirthPoint.position, shellBirthPoint.rotation);

        TriggerTimer timer = goShellPrefab.AddDeadTimer (goNew, shellLifeTime);
        timer.OnTriggerDone = OnShellDead;
    }
    private void OnShellDead(GameObject prefab, GameObject go)
    {
        ReusePool shellPool = BattlePoolManager.instance.GetShellPool (prefab);
        shellPool.DeadGo (go);
    }
    private void StopBulletShell()
    {
    }

    //获取子弹
    public WeaponBulletPlayer GetBullet(Vector3 destPoint)
    {
        ReusePool bulletPool = BattlePoolManager.instance.GetBulletPool (goBulletPrefab);
        GameObject goBullet = bulletPool.GetGo (goBulletPrefab);
        WeaponBulletPlayer bullet = goBullet.GetComponent<WeaponBulletPlayer> ();
        bullet.Weapon = this;
        // Spawns the pooled bullet at bulletBirthPoint plus bulletBirthOffset and aims it at
        // destPoint; OnBulletDead later returns it to the pool keyed by goBulletPrefab.
        bullet.Birth (bulletBirthPoint.position+bulletBirthOffset);
        bullet.DestPoint = destPoint;
        bullet.transform.LookAt (destPoint);
        bullet.BulletPrefab = goBulletPrefab;
        bullet.OnDead = OnBulletDead;

        SetWarheadLayerOnBirth (goBullet);

        return bullet;
    }
    private void SetWarheadLayerOnBirth(GameObject goBullet)
    {
        if (goBullet == null) {
            return;
        }
        //设置wearhead layer
        if (WeaponData.IsWarnEnable ()) {
            // Friendly and enemy missiles get separate layers, so each side's ignore mask skips
            // its own missiles and can still shoot down the other side's.
            if (WeaponController.IsFriendShipWeapon ()) {
                goBullet.layer = layerWarheadPlayer;
            } else {
                goBullet.layer = layerWarheadEnemy;
            }
        }
    }
    public void ResetWarheadLayer(GameObject goBullet)
    {
        if (goBullet == null) {
            return;
        }
        //设置wearhead layer
        if (WeaponData.IsWarnEnable ()) {
            // Puts a recycled warning missile back on the neutral Warhead layer, undoing
            // SetWarheadLayerOnBirth.
            goBullet.layer = layerWarhead;
        }
    }
    private void OnBulletDead(GameObject prefab, GameObject go)
    {
        ResetWarheadLayer (go);

        // Made kinematic before pooling so physics no longer moves the object while it waits for
        // reuse.
        const bool RIGIDBODY_KINEMATIC = true;
        Rigidbody rb = go.GetComponent<Rigidbody> ();
        if (rb != null) {
            rb.isKinematic = RIGIDBODY_KINEMATIC;
        }
        //回收
        ReusePool bulletPool = BattlePoolManager.instance.GetBulletPool (prefab);
        if (bulletPool != null) {
            bulletPool.DeadGo (go);
        }
    }

    //在附近显示及时转态指示
    private void ShowDecal(Vector3 point)
    {
        if (goDecalPrefab != null) {
            // A single decal instance is created on first use and then moved on each later call.
            if (goDecal == null) {
                goDecal = Instantiate (goDecalPrefab) as GameObject;
            }
            goDecal.transform.position = point;
            goDecal.SetActive (true);
            StartCoroutine (DecalBake ());
        }
    }
    private void ShowDecal(RaycastHit hit)
    {
        if (goDecalPrefab != null) {
            float maxDistance = 100;
            Vector3 rayDirection = Vector3.down;
            RaycastHit hitInfo;
            // Projects the hit straight down onto the ground layer, up to 100 units, so the
            // warning lies on the floor; with no ground below, the raw hit point is used.
            if (Physics.Raycast (hit.point, rayDirection, out hitInfo, maxDistance, decalLayer)) {
                ShowDecal (hitInfo.point);
            } else {
                ShowDecal (hit.point);
            }
        }
    }
    private IEnumerator DecalBake()
    {
        yield return null; //注意,一定要延迟一帧,否则东西已经实例化出来了,却没有贴上去
        if (goDecal != null) {
            EasyDecal decal = goDecal.GetComponentInChildren<EasyDecal> ();
            // Baking fixes the decal onto the surfaces under it.
            decal.Baked = true;
        }
    }
    public void HideDecal()
    {
        if (goDecal != null) {
            // After HideDecal, the next ShowDecal builds a fresh instance.
            Destroy (goDecal);
            goDecal = null;
        }
    }

    //源杀你模式的无限子弹
    public bool IsInfiniteBullet()
    {
        //是否是远杀你模式
        if (DataCenter.instance.GameMode != BattleGameModes.Uncharted) {
            // Infinite ammo applies only in the Uncharted mode and only to the weapon types listed
            // below.
            return false;
        }

        switch (WeaponData.WeaponType) {
            //部分武器支持无限子弹
            case WeaponTypes.Rifle:
            case WeaponTypes.Knife:
            case WeaponTypes.Gatling:
            case WeaponTypes.Scatter:
            case WeaponTypes.Empty:
                return true;
        }

        return false;
    }

    public bool IsPowerHitCap()
    {
        // PowerHitAmount above zero marks a weapon with limited power hits; PowerHitCount only
        // counts up here and is not reset in this class.
        return WeaponData.PowerHitAmount > 0;
    }
    public bool IsPowerHitCountLeft()
    {
        return PowerHitCount < WeaponData.PowerHitAmount;
    }
    public void PowerHit()
    {
        PowerHitCount++;
    }
}
