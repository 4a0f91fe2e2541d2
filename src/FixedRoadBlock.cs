/*
 * Road block variant of the fixed block. It starts with 1 hp and reads its hp from the default
 * level data when DataCenter reports loaded data. Unlike the oil drum, it sets sendDamage to zero
 * in Birth, so its death explosion carries no damage.
 */
using UnityEngine;

public class FixedRoadBlock : FixedBlock
{
    //------------------------------------------------------------------------
    // Calling by Unity Engine
    //------------------------------------------------------------------------
    public override void Awake()
    {
        base.Awake();

        // data
        DataCenter.instance.OnDataLoaded += new DataCenter.DataChangeDelegate(OnDataLoaded);
    }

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
        if (RoleHp != null)
        {
            return;
        }

        // hp info
        RoleHp = GetComponent<HpDamage>();
        if (RoleHp == null)
        {
            Debug.LogError("RoadBlock Missing HpDamage!");
        }

        RoleHp.hp = 1;
        RoleHp.hpTotal = 1;

        // event
        RoleHp.OnTakeDamage += new HpDamage.TakeDamageDelegate(OnTakeDamage);

        // This is zeroed only on the first Birth, because later calls return early above.
        sendDamage = 0.0f;

        // setup
        RoleHp.Birth();
    }

    //------------------------------------------------------------------------
    public override void OnDestroy()
    {
        DataCenter.instance.OnDataLoaded -= new DataCenter.DataChangeDelegate(OnDataLoaded);
    }

    //------------------------------------------------------------------------
    private void OnDataLoaded()
    {
        // Birth runs first so RoleHp exists even when data arrives before Start; only hp is loaded
        // here, and sendDamage stays zero.
        Birth();

        LevelData data = DataCenter.instance.GetDefaultLevelData();
        RoleHp.hp = data.HpRoadBlock;
        RoleHp.hpTotal = data.HpRoadBlock;
    }

    //------------------------------------------------------------------------
    private void LoadSkinData()
    {
        if (SkinData == null)
        {
            SkinData = new RoleSkinData();
        }

        SkinData.RoleType = RoundRoleType.RoadBlock;
    }
}
