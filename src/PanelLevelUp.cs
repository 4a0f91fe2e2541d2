/*
 * Displays a before-and-after comparison of role stats for a level change. ChangeLevel looks up
 * role data for both levels and fills the paired labels. EnterShow restarts the tweens on the
 * target level label and shows the panel. The OK button does not close the panel itself; it
 * forwards the panel's own object to OnOkBtnClick.
 */
using UnityEngine;


public class PanelLevelUp : MonoBehaviour
{
	// Delegate
	public delegate void OkBtnDelegate(GameObject go);
	
	// [public vars]
	public OkBtnDelegate OnOkBtnClick;

	public UILabel levelFrom;
	public UILabel levelTo;
	
	public UILabel hpFrom;
	public UILabel hpTo;
	
	public UILabel energyFrom;
	public UILabel energyTo;
	
	public UILabel defFrom;
	public UILabel defTo;
	
	public UILabel attackFrom;
	public UILabel attackTo;
	
	public GameObject goOkBtn;
	
	void Awake()
	{
	}
	
	void Start()
	{
		UIEventListener.Get(goOkBtn).onClick += OnOkBtnClicked;
	}
	
	void Update()
	{
	}
	
	public void EnterShow()
	{
		// Every UITweener on the target label is rewound and played forward, so the animation
		// replays each time the panel is shown.
		UITweener[] tweeners = levelTo.GetComponents<UITweener>();
		foreach(UITweener tween in tweeners){
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		
		gameObject.SetActive(true);
	}
	
	// 等级变化
	public void ChangeLevel(int from, int to)
	{
		// from
		RoleData fromData = DataCenter.instance.GetRoleData(from);
		RoleData toData = DataCenter.instance.GetRoleData(to);
		
		levelFrom.text = "Lv." + fromData.Level;
		levelTo.text = "Lv." + toData.Level;
		
		hpFrom.text = string.Empty + fromData.Hp;
		hpTo.text = string.Empty + toData.Hp;
		
		energyFrom.text = string.Empty + fromData.Energy;
		energyTo.text = string.Empty + toData.Energy;
		
		defFrom.text = string.Empty + fromData.Def;
		defTo.text = string.Empty + toData.Def;
		
		attackFrom.text = string.Empty + fromData.Attack;
		attackTo.text = string.Empty + toData.Attack;
	}
	
	// 确定, 关闭窗口
	void OnOkBtnClicked(GameObject go)
	{
		if(OnOkBtnClick != null){
			OnOkBtnClick(gameObject);
		}
	}
}
