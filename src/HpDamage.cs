using UnityEngine;

/// <summary>
/// Hit points of a role or prop. TakeDamage hands each hit to the owner through OnTakeDamage; the
/// owner works out the real damage (hit part from the RoleHead tag, head/critical multipliers,
/// armour, skills) and lowers hp, so nothing is scaled twice here. Setting IsDeath raises OnDeath
/// once per life; a fresh birth grants optional invincibility.
/// </summary>
public class HpDamage : MonoBehaviour
{
    public delegate void TakeDamageDelegate(DamageInfo damageInfo);
    public delegate void DeathDelegate();

    [System.NonSerialized]
    public TakeDamageDelegate OnTakeDamage;
    [System.NonSerialized]
    public DeathDelegate OnDeath;

    public int hp = 100;
    public int hpTotal = 100;

    [Tooltip("死亡后替换的预设（如破损的箱子），可为空")]
    public GameObject goDeathReplacePrefab;

    [Tooltip("死亡后尸体开始下沉的时间与速度")]
    public float bodyRotDelay = 1.0f;
    public float bodyRotSpeed = 0.5f;

    private bool isDeath;
    private float invincibleTime;
    private float bodyRotElapsed;

    public bool IsDeath
    {
        get { return isDeath; }
        set
        {
            bool died = value && !isDeath;
            isDeath = value;
            if (died && OnDeath != null)
            {
                OnDeath();
            }
        }
    }

    /// <summary>
    /// True from the kill until the body is hidden; a path respawns its role only after that.
    /// </summary>
    public bool IsBodyRot { get; set; }

    public bool IsInvincible
    {
        get { return invincibleTime > 0.0f; }
    }

    /// <summary>
    /// The last hit taken in this life.
    /// </summary>
    public DamageInfo HurtDamageInfo { get; set; }

    void Update()
    {
        if (invincibleTime > 0.0f)
        {
            invincibleTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Full hp (hpTotal must be set first), alive, no last hit.
    /// </summary>
    public void Birth()
    {
        hp = hpTotal;
        isDeath = false;
        invincibleTime = 0.0f;
        bodyRotElapsed = 0.0f;
        HurtDamageInfo = null;
    }

    public void EnterInvincible(float seconds)
    {
        invincibleTime = seconds;
    }

    public void TakeDamage(DamageInfo damageInfo)
    {
        if (IsInvincible)
        {
            return;
        }
        if (damageInfo.GoVictim == null)
        {
            damageInfo.GoVictim = gameObject;
        }
        HurtDamageInfo = damageInfo;
        if (OnTakeDamage != null)
        {
            OnTakeDamage(damageInfo);
        }
    }

    /// <summary>
    /// Called each frame while the death clip plays: after bodyRotDelay the body sinks into the
    /// ground until the owner hides it.
    /// </summary>
    public void ShowBodyRot()
    {
        if (!isDeath)
        {
            return;
        }
        bodyRotElapsed += Time.deltaTime;
        if (bodyRotElapsed > bodyRotDelay)
        {
            transform.position += Vector3.down * (bodyRotSpeed * Time.deltaTime);
        }
    }
}
