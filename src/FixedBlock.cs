/*
 * Turns a static scene object into a destructible block: Start tags its skin data with the
 * FixedBlock role type, and Birth links the sibling HpDamage component so that damage arrives
 * through OnTakeDamage. When hp falls to zero, Death spawns an optional replacement prefab, takes
 * an explosion from the pool that carries sendDamage, and destroys the block.
 */
using UnityEngine;

public class FixedBlock : RoleBase
{
    public GameObject explosion;
    /// <summary>
    /// Damage handed to the pooled explosion in Death; subclasses either overwrite it from level
    /// data or zero it.
    /// </summary>
    public float sendDamage = 100;

    //------------------------------------------------------------------------
    // Calling by Unity Engine
    //------------------------------------------------------------------------
    public override void Start()
    {
        LoadSkinData();
        Birth();
    }

    //------------------------------------------------------------------------
    // Overrides
    //------------------------------------------------------------------------
    public override void Birth()
    {
        // A non-null RoleHp means Birth has already run, so repeated calls return here and do not
        // subscribe OnTakeDamage a second time.
        if (RoleHp != null)
        {
            return;
        }

        // hp info
        RoleHp = GetComponent<HpDamage>();
        if (RoleHp == null)
        {
            Debug.LogError("FixedBlock Missing HpDamage!");
        }

        // event
        RoleHp.OnTakeDamage += new HpDamage.TakeDamageDelegate(OnTakeDamage);

        // setup
        RoleHp.Birth();
    }

    //------------------------------------------------------------------------
    public void OnTakeDamage(DamageInfo damageInfo)
    {
        // Hits that arrive after death are ignored, so this handler does not enter Death again.
        if (RoleHp.IsDeath)
        {
            return;
        }

        // update hp
        RoleHp.hp -= damageInfo.TotalAttack;
        if (RoleHp.hp <= 0)
        {
            // IsDeath is set before Death runs, so any damage delivered while Death is running
            // returns early above. For example, hp 1 hit by TotalAttack 30 leaves hp at -29 and
            // kills the block.
            RoleHp.IsDeath = true;
            Death();
        }
    }

    //------------------------------------------------------------------------
    public void Death()
    {
        // replace box role to disable collider
        if (RoleHp.goDeathReplacePrefab != null)
        {
            Instantiate(RoleHp.goDeathReplacePrefab, transform.position, transform.rotation);
        }

        // take a explosion
        ReusePool pool = BattlePoolManager.instance.GetExplodePool(explosion);
        GameObject go = pool.GetGo(explosion, transform.position, transform.rotation);
        ExplosionDamage explosionDamage = go.GetComponent<ExplosionDamage>();
        // The shake flag follows the role type set in LoadSkinData, so subclasses with other role
        // types can get a different result.
        if (RoleData.IsShakeExplosion(SkinData.RoleType))
        {
            explosionDamage.ShakeExplosion = true;
        }
        else
        {
            explosionDamage.ShakeExplosion = false;
        }
        explosionDamage.Damage = sendDamage;
        explosionDamage.ExplodePrefab = explosion;
        explosionDamage.DelayToExplode(0.0f);

        // The block removes itself only after the explosion has been placed at its position.
        Destroy(gameObject);
    }

    //------------------------------------------------------------------------
    private void LoadSkinData()
    {
        if (SkinData == null)
        {
            SkinData = new RoleSkinData();
        }

        SkinData.RoleType = RoundRoleType.FixedBlock;
    }
}
