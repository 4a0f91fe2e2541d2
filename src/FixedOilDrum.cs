/*
 * Oil drum variant of the fixed block. It starts with 1 hp and, once DataCenter reports loaded
 * data, takes its hp and its explosion damage from the default level data. Awake subscribes to the
 * data event and OnDestroy unsubscribes, while Start only tags the role type and runs Birth.
 */
using UnityEngine;

public class FixedOilDrum : FixedBlock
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
            Debug.LogError("OilDrum Missing HpDamage!");
        }

        // The drum holds 1 hp until OnDataLoaded replaces it with the level value.
        RoleHp.hp = 1;
        RoleHp.hpTotal = 1;

        // event
        RoleHp.OnTakeDamage += new HpDamage.TakeDamageDelegate(OnTakeDamage);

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
        // Birth runs first so RoleHp exists even if the data loads before Start; the later Birth
        // from Start then returns early and keeps the loaded values.
        Birth();

        LevelData data = DataCenter.instance.GetDefaultLevelData();
        RoleHp.hp = data.HpOilDrum;
        RoleHp.hpTotal = data.HpOilDrum;
        // The drum's explosion damage comes from level data and replaces the field's serialized
        // default.
        sendDamage = data.ExplodeOilDrum;
    }

    //------------------------------------------------------------------------
    private void LoadSkinData()
    {
        if (SkinData == null)
        {
            SkinData = new RoleSkinData();
        }

        SkinData.RoleType = RoundRoleType.OilDrum;
    }
}
