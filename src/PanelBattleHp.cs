using UnityEngine;

/// <summary>
/// Hosts the floating battle widgets (fire tips, enemy type labels, hp bars, damage numbers) as
/// children of goPanelBattleHp, each following a world target through the game and UI cameras.
/// </summary>
public class PanelBattleHp : MonoBehaviour 
{
    public GameObject goPanelBattleHp;

	//collect/assemble fire ui tips
	[Tooltip("集火UI特效prefab文件名")]
	public string prebNameConvergeFireTip = "Widgets/Prefab_FollowConvergeFireTip";
	//follow enemy type shows language like 'boss','enemy','friend'
	[Tooltip("角色类型显示prefab文件名")]
	public string prebNameFollowEnemyType = "Widgets/Prefab_FollowEnemyType";
	//follow enemy hp bar
	[Tooltip("角色血量显示prefab文件名")]
	public string prebNameFollowHpBar = "Widgets/Prefab_FollowHpBar";
	//follow enemy hp word
	[Tooltip("角色减血文字显示prefab文件名")]
	public string prebNameFollowHpText = "Widgets/Prefab_FollowHpText";

	private GameObject convergeFireTipPrefab;
	private GameObject enemyTypePrefab;
	private GameObject hpBarPrefab;
	private GameObject hpTextPrefab;

	private Camera gameCamera;
	private Camera uiCamera;

	/// <summary>
	/// Prefabs load in Awake so they exist before any Show call, including calls made before Start
	/// runs.
	/// </summary>
	void Awake()
	{
		//prefab
		convergeFireTipPrefab = Resources.Load(prebNameConvergeFireTip) as GameObject;
		enemyTypePrefab = Resources.Load(prebNameFollowEnemyType) as GameObject;
		hpBarPrefab = Resources.Load(prebNameFollowHpBar) as GameObject;
		hpTextPrefab = Resources.Load(prebNameFollowHpText) as GameObject;
	}

    // Use this for initialization
    void Start () 
	{
		if (goPanelBattleHp == null)
        {
            Debug.Log("Missing goContainer error!");
        }
		
		// Cameras are taken in Start; widgets created before Start receive null cameras.
		if (gameCamera == null) 
		{
			gameCamera = Camera.main;
		}
		if (uiCamera == null) 
		{
			// The UI camera is the one rendering this object's layer, so world-to-NGUI conversion
			// lands on the same UI.
			uiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
		}
    }

    // Update is called once per frame
    void Update () 
	{
	
	}

	public GameObject ShowConvergeFireTip(Transform target)
	{
		//new add to container
		GameObject go = NGUITools.AddChild(goPanelBattleHp, convergeFireTipPrefab);
		//there is a Widget component, which can be add into container
		FollowItemConvergeFire follow = go.GetComponent<FollowItemConvergeFire>();
		follow.GameCamera = gameCamera;
		follow.UICamera = uiCamera;
		follow.FollowTarget = target;
		
		return go;
	}

	public GameObject ShowEnemyType(Transform target)
	{
		//new add to container
		GameObject go = NGUITools.AddChild(goPanelBattleHp, enemyTypePrefab);
		//there is a Widget component, which can be add into container
		FollowItemInUI follow = go.GetComponent<FollowItemInUI>();
		follow.GameCamera = gameCamera;
		follow.UICamera = uiCamera;
		follow.FollowTarget = target;

		return go;
	}

	public GameObject ShowHpBar(Transform target)
	{
		//new add to container
		GameObject go = NGUITools.AddChild(goPanelBattleHp, hpBarPrefab);
		//there is a Widget component, which can be add into container
		FollowItemInUI follow = go.GetComponent<FollowItemInUI>();
		follow.GameCamera = gameCamera;
		follow.UICamera = uiCamera;
		follow.FollowTarget = target;

		return go;
	}

	/// <summary>
	/// Damage numbers are reused from a pool keyed by the prefab, and each one goes back to that
	/// pool after popText.DurTime seconds.
	/// </summary>
	public void ShowDamageText(DamageInfo damageInfo)
	{
		ReusePool reusePool = BattlePoolManager.instance.GetHpTextPool(hpTextPrefab);

		GameObject go = reusePool.GetUIGo(goPanelBattleHp, hpTextPrefab);

		PopupHpText popText = go.GetComponent<PopupHpText>();
		popText.GameCamera = gameCamera;
		popText.UICamera = uiCamera;
		popText.damageInfo = damageInfo;
		popText.RunEffect();

		//Destroy
		TriggerTimer timer = hpTextPrefab.AddDeadTimer(go, popText.DurTime);
		timer.OnTriggerDone = OnDamageTextDead;
	}

	private void OnDamageTextDead(GameObject prefab, GameObject goText)
	{
		Rigidbody2D rigidbodyText = goText.GetComponent<Rigidbody2D>();
		// Physics on the text is frozen before it goes back to the pool, so a parked label does
		// not keep falling.
		rigidbodyText.isKinematic = true;

        ReusePool ppool = BattlePoolManager.instance.GetHpTextPool(prefab);
		ppool.DeadGo(goText);
	}

	/// <summary>
	/// Returns every damage text from this prefab's pool at once, including ones whose timers have
	/// not fired yet.
	/// </summary>
	public void HideAllText()
	{
		ReusePool ppool = BattlePoolManager.instance.GetHpTextPool(hpTextPrefab);
		ppool.DeadAllGo();
	}
}
