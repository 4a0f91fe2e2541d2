/*
 * Pooled explosion that waits a delay, then optionally shakes the camera, plays its own particle
 * system and damages every HpDamage inside a sphere around it. Callers set ExplodePrefab, Damage
 * and optionally ShotIgnore and ShakeExplosion, then call DelayToExplode; Update counts the delay
 * and fires once. Damage falls off with inverse distance and is scaled by a skill percent for
 * targets that carry RoleBase. A dead timer created on the prefab later hands the object to
 * OnParticleDead, which returns it to the explode pool keyed by that prefab.
 */
using UnityEngine;

public class ExplosionDamage : MonoBehaviour 
{
    //实例化的爆炸物
    GameObject explodePrefab = null;
    public GameObject ExplodePrefab {
        get { return explodePrefab; }
        set { explodePrefab = value; }
    }

    //是否震动画面
    public bool ShakeExplosion { get; set; }

    public float explosionRadius = 10;//距离范围
    private float damage = 10;

    public float Damage {
        set { damage = value; }
    }

    //是否攻击全员，否则可能根据layermask
    private bool attackAll = true;
    private LayerMask shotIgnore;

    /// <summary>
    /// Setting any mask switches the explosion to masked overlap for the rest of this instance's
    /// life, because nothing in this class sets attackAll back to true.
    /// </summary>
    public LayerMask ShotIgnore {
        set {
            shotIgnore = value;
            attackAll = false;
        }
    }

    public float lifeTime = 2;//爆炸效果存在时间
    float waitExplodeTime = 0;//等待爆炸时间
    float waitExplodeTimed = 0;

    void Awake()
    {
        ShakeExplosion = false;
    }

    void Start ()
    {
	
    }

    /// <summary>
    /// Starts armed with a zero wait, so if DelayToExplode is not called first, the first Update
    /// explodes at once.
    /// </summary>
    private bool canExplosion = true;  
    void Update ()
    {
        if(!canExplosion){
            return;
        }
        waitExplodeTimed += Time.deltaTime;
        // Example: DelayToExplode(0.5f) at 60 frames per second explodes on about the 30th frame.
        if(waitExplodeTimed >= waitExplodeTime){
            // Cleared before exploding so the blast happens once, until DelayToExplode re-arms it.
            canExplosion = false;
            if(ShakeExplosion){
                ShakeCamera();
            }
            TakeExplode();
        }
    }
	
    public void DelayToExplode(float delayTime)
    {
        canExplosion = true;
        waitExplodeTime = delayTime;
        waitExplodeTimed = 0;
    }

    //震动像机
    private void ShakeCamera()
    {
        // With no explode shake component available the explosion still happens, just without
        // camera shake.
        CameraShakeExplode explodeShake = CameraManager.instance.GetCameraShakeExplode();
        if (explodeShake == null) {
            return;
        }

        explodeShake.StartShakingRandom(CameraManager.instance.ExplodShakeMinDistance,CameraManager.instance.ExplodShakeMaxDistance,
            CameraManager.instance.ExplodShakeMinRotate,CameraManager.instance.ExplodShakeMaxRotate,
            CameraManager.instance.ExplodShakeSpeed,CameraManager.instance.ExplodShakeMultiplier,
            CameraManager.instance.ExplodShakeNumber);
    }

    //产生爆炸效果
    private void TakeExplode()
    {
        //播放爆炸效果
        ParticleSystem particleExplode = GetComponent<ParticleSystem>();
        // Rewinding to time 0 lets a pooled, reused object replay its particles from the start.
        particleExplode.time = 0;
        particleExplode.Play();

        //播放爆炸物品效果 (模型，烟雾等)
        TriggerTimer timer = ExplodePrefab.AddDeadTimer (gameObject, lifeTime);
        // OnParticleDead is the completion callback, so the object goes back to the explode pool
        // after lifeTime seconds.
        timer.OnTriggerDone = OnParticleDead;

        Collider[] cols;
        //爆炸点的有效距离内的obj构建
        if (attackAll) {
            cols = Physics.OverlapSphere (transform.position, explosionRadius);
        } else {
            // shotIgnore is passed as the include mask here, so only colliders on layers set in it
            // are collected.
            cols = Physics.OverlapSphere (transform.position, explosionRadius, shotIgnore);
        }
        //有效obj根据距离产生伤害
        foreach (Collider hit in cols) 
        {
            HpDamage hd = hit.gameObject.GetComponent<HpDamage>();
            if (hd != null) {
                //关联技能百分比减免伤害
                RoleBase role = hd.gameObject.GetComponent<RoleBase>();
                PanelSkillMerc panelSkill= BattleUIController.instance.panelBattleControl.panelSkillMerc;
                float hurtPercent = 1.0f;
                if (role != null) {
                    // The explosion has no owner, so RoundRoleType.Identity stands in as the
                    // attacker type for the skill lookup; targets without RoleBase keep a factor
                    // of 1.
                    hurtPercent = panelSkill.ApplySkillEffect (RoundRoleType.Identity, role.SkinData.RoleType);
                }
                // Inverse distance falloff: with damage 10, a target 2 units away gets 5 and one
                // 0.5 units away gets 20, so targets closer than 1 unit take more than the base
                // value.
                float hurt = damage*(1/Vector3.Distance(transform.position,hit.transform.position));

                DamageInfo damageInfo = new DamageInfo ();
                damageInfo.Weapon = null;
                // Example: hurt 5 and hurtPercent 0.8 give 4; the value is floored, so 4.9 would
                // still give 4.
                damageInfo.TotalAttack = Mathf.FloorToInt (hurt*hurtPercent);
                damageInfo.DamageType = DamageTypes.DamageExplode;
                damageInfo.GoVictim = hit.gameObject;
                damageInfo.GoHitPrefab = null;
                damageInfo.HitDirection = Vector3.up;
                hd.TakeDamage (damageInfo);
            }
        }
    }

    //爆炸死亡后回收
    private void OnParticleDead(GameObject goPrefab, GameObject go)
    {
        // Without a prefab there is no pool key, so the object is left as it is.
        if (goPrefab == null) {
            return;
        }
        ReusePool hitPool = BattlePoolManager.instance.GetExplodePool (goPrefab);
        hitPool.DeadGo (go);
    }
}
