/*
 * Turns a dead body into an explosion. Start subscribes to HpDamage's damage event and RoleEnemy's
 * birth event, and takes the blast damage from the default level data. The first damage that
 * leaves the body dead spawns the explosion prefab from the battle pool, and the next birth
 * re-arms it.
 */
using UnityEngine;

//Attack to Explode,than call this function
//EnemyAttackStyle ShootExplode
public class ExplodeBody : MonoBehaviour
{
    public GameObject explosion;
    public int sendDamage = 100;

    private HpDamage hpDamage;
    private RoleEnemy enemy;
    private bool bodyExploded;

    // Use this for initialization
    void Start()
    {
        hpDamage = GetComponent<HpDamage>();
        hpDamage.OnTakeDamage += OnTakeDamage;

        enemy = GetComponent<RoleEnemy>();
        enemy.OnBirthDone += OnBirthDone;

        LevelData mapData = DataCenter.instance.GetDefaultLevelData();
        // Replaces any inspector value of sendDamage, so the level data decides the blast damage.
        sendDamage = mapData.ExplodeOilDrum;
    }

    public void OnTakeDamage(DamageInfo damageInfo)
    {
        if (!hpDamage.IsDeath)
        {
            return;
        }
        // Later hits on an already dead body would otherwise spawn another explosion.
        if(bodyExploded)
        {
            return;
        }
        bodyExploded = true;
        Death();
    }

    public void Death()
    {
        if(explosion == null)
        {
            return;
        }

        ReusePool pool = BattlePoolManager.instance.GetExplodePool(explosion);
        GameObject go = pool.GetGo(explosion, transform.position, transform.rotation);
        ExplosionDamage damage = go.GetComponent<ExplosionDamage>();
        damage.Damage = sendDamage;
        damage.ExplodePrefab = explosion;
        // A delay of zero makes the pooled explosion go off at once, carrying this body's damage
        // and prefab.
        damage.DelayToExplode(0f);    
    }

    private void OnBirthDone()
    {
        bodyExploded = false;
    }
}
