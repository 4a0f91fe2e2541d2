/*
 * Keeps the options screen's sound, sensitivity and account widgets in step with RoleData and
 * AnalyseUtil. User actions write into RoleData and call ChangeOption. OnOptionChanged and
 * OnAnalyseChanged, subscribed in Awake and removed in OnDestroy, copy stored values back into the
 * widgets and refresh the version and device labels.
 */
using UnityEngine;

public class PanelOption : MonoBehaviour
{
	public GameObject backBtn;
	
	public GameObject resetBtn;
	public UIToggle soundBtn;
	public UISlider sensitiveSlider;
	public UIInput accountInput;
	public UILabel accountLabel;
	
	public UILabel versionLabel;

	public UILabel infoLabel;

	private EntryUIController entryController;

	void Awake ()
	{
		entryController = this.GetComponent<EntryUIController>();
		DataCenter.instance.OnOptionChanged += OnOptionChanged;
		AnalyseUtil.instance.OnAnalyseChanged += OnAnalyseChanged;
	}

	void Start ()
	{
		UIEventListener.Get (this.backBtn).onClick += OnBackBtnClick;
		
		UIEventListener.Get (this.resetBtn).onClick += OnResetBtnClick;
		UIEventListener.Get (this.soundBtn.gameObject).onClick += OnSoundBtnClick;
		// Sensitivity is saved on both click and drag end, so a drag stores only its final slider
		// value.
		UIEventListener.Get (this.sensitiveSlider.gameObject).onClick += OnSensitiveBtnPan;
		UIEventListener.Get (this.sensitiveSlider.gameObject).onDragEnd += OnSensitiveBtnPan;
		EventDelegate.Add (this.accountInput.onChange, this.OnAccountInputChange);
	}

	void Update ()
	{
		
	}

	void OnDestroy ()
	{
		DataCenter.instance.OnOptionChanged -= OnOptionChanged;
		AnalyseUtil.instance.OnAnalyseChanged -= OnAnalyseChanged;
	}
	
	public void EnterShow ()
	{
		entryController.goPanelOption.SetActive (true);
		this.RefreshDeviceInfo ();
		// The account ID is announced once at boot; a panel rebuilt after a battle reads it here.
		this.OnAnalyseChanged ();
	}

	private void RefreshDeviceInfo ()
	{
		// rate is ScreenInches divided by opSenBaseInches, shown next to the stored sensitivity.
		string info = "x=" + DataCenter.RealSizeX +
					" y=" + DataCenter.RealSizeY +
					" xdpi=" + DataCenter.XDPI +
					" ydpi=" + DataCenter.YDPI +
					" dpi=" + Screen.dpi +
					" inch=" + DataCenter.ScreenInches +
					" rate=" + (DataCenter.ScreenInches / DataCenter.opSenBaseInches) +
					" sen=" +  DataCenter.instance.PlayerArchive.RoleData.OpSensitive;

		this.infoLabel.text = info;
	}
	
	private void OnBackBtnClick (GameObject go)
	{
		entryController.BackPrevPanel ();
	}
	
	private void OnResetBtnClick (GameObject go)
	{
		DataCenter.instance.PlayerArchive.RoleData.SoundOn = true;
		// Reset restores sound on and sensitivity 0.5, then calls ChangeOption like the other
		// handlers.
		DataCenter.instance.PlayerArchive.RoleData.OpSensitive = 0.5f;
		DataCenter.instance.ChangeOption ();
	}
	
	private void OnSoundBtnClick (GameObject go)
	{
		DataCenter.instance.PlayerArchive.RoleData.SoundOn = soundBtn.value;;
		DataCenter.instance.ChangeOption ();
	}
	
	private void OnSensitiveBtnPan (GameObject go)
	{
		DataCenter.instance.PlayerArchive.RoleData.OpSensitive = sensitiveSlider.value;
		DataCenter.instance.ChangeOption ();
	}
	
	private void OnOptionChanged ()
	{
		// Widgets are written from RoleData, so they show the stored state whatever raised the
		// change.
		if (DataCenter.instance.PlayerArchive.RoleData.SoundOn)
		{
			soundBtn.value = true;
		}
		else
		{
			soundBtn.value = false;
		}
		
		sensitiveSlider.value = DataCenter.instance.PlayerArchive.RoleData.OpSensitive;

		this.versionLabel.text = DataCenter.versionCode + "-" + DataCenter.channelID;
		
		this.RefreshDeviceInfo ();
	}
	
	private void OnAccountInputChange ()
	{
		// Any edit is overwritten with the current AccountID, so the field keeps showing that ID
		// rather than typed text.
		this.accountLabel.text = AnalyseUtil.instance.AccountID;
		this.accountInput.value = AnalyseUtil.instance.AccountID;
	}
	
	private void OnAnalyseChanged ()
	{
		this.accountLabel.text = AnalyseUtil.instance.AccountID;
		this.accountInput.value = AnalyseUtil.instance.AccountID;
	}
}
