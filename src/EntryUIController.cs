/*
 * Drives the entry scene's panel navigation and shared dialogs. Awake collects each panel
 * component from this GameObject and wires the equip dialog's buttons. Screens are opened through
 * a history list: ShowNextPanel pushes a PanelStack value, BackPrevPanel pops one, and both route
 * to ShowPanel. ShowPanel first deactivates every panel GameObject, then enables only the objects
 * the chosen screen needs, such as the status bar and character dock, before calling that panel's
 * EnterShow. The dialog helpers fill fields or labels on the dialog components and toggle their
 * GameObjects.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class EntryUIController : MonoBehaviour {
	
	[HideInInspector]
	public PanelOpenStory panelOpenStory;
	[HideInInspector]
	public PanelLogin panelLogin;
	[HideInInspector]
	public PanelMain panelMain;
	[HideInInspector]
	public PanelStatus panelStatus;
	[HideInInspector]
	public PanelLoading panelLoading;
	[HideInInspector]
	public PanelLottery panelLottery;
	[HideInInspector]
	public PanelVip panelVip;
	[HideInInspector]
	public PanelCharInfo panelCharInfo;
	[HideInInspector]
	public PanelMercSelect panelMercSelect;
	[HideInInspector]
	public PanelMercUp panelMercUp;
	[HideInInspector]
	public PanelWareHouse panelWarehouse;
	[HideInInspector]
	public PanelOption panelOption;
	[HideInInspector]
	public PanelContact panelContact;
	[HideInInspector]
	public PanelShop panelShop;
	[HideInInspector]
	public PanelBuyDiamond panelBuyDiamond;
	[HideInInspector]
	public PanelTask panelTask;
	[HideInInspector]
	public PanelLevelSelect panelLevelSelect;
	[HideInInspector]
	public PanelDungeonSelect panelDungeonSelect;
	[HideInInspector]
	public PanelPreBattle panelPreBattle;
	[HideInInspector]
	public PanelDailogue panelDailogue;
	[HideInInspector]
    public PanelUncharted panelUncharted;
    [HideInInspector]
    public PanelFreeDiamond panelFreeDiamond;
    [HideInInspector]
    public PanelGunStatus panelGunStatus;
    [HideInInspector]
    public PanelDaily panelDaily;
    [HideInInspector]
    public PanelRedeem panelRedeem;
    [HideInInspector]
    public PanelDungeonReward panelDungeonReward;
    [HideInInspector]
    public PanelEntryLevelUp panelEntryLevelUp;
    

    public ConfirmDialog confirmDialog;
    public ConfirmPayDialog confirmPayDialog;

    public EquipConfirmDialog equipDialog;
    public SellWeaponDialog sellWeaponDialog;
    
    public HeroWeaponDialog heroWeaponDialog;

	
	public GameObject goPanelRoot;
	
	public GameObject goPanelLogin;
	public GameObject goPanelMain;
	public GameObject goPanelStatus;
	public GameObject goPanelLoading;
	public GameObject goPanelLottery;
	public GameObject goPanelVip;
	public GameObject goPanelCharInfo;
	public GameObject goPanelMercSelect;
	public GameObject goPanelMercUp;
	public GameObject goPanelCampaign;
	public GameObject goPanelWarehouse;
	public GameObject goPanelOption;
	public GameObject goPanelContact;
	public GameObject goPanelShop;
	public GameObject goPanelBuyDiamond;
	public GameObject goPanelTask;
	public GameObject goPanelLevelSelect;
	public GameObject goPanelDungeonSelect;
	public GameObject goPanelPreBattle ;
	public GameObject goPanelDailogue;
	public GameObject goPanelCharDock;
	
	/// <summary>
	/// Navigation history; the last element is the screen currently shown. It is empty until the
	/// first ShowNextPanel call.
	/// </summary>
	private List<PanelStack> panelStacks=new List<PanelStack>();
	
	/// <summary>
	/// Each panel component must sit on this same GameObject, or its field stays null and the
	/// matching ShowPanel case throws.
	/// </summary>
	private void Awake(){
		// Restores normal time when the entry scene loads, in case a previous scene paused or
		// slowed it.
		Time.timeScale=1;
		panelOpenStory=GetComponent<PanelOpenStory>();
		panelLogin=GetComponent<PanelLogin>();
		panelMain=GetComponent<PanelMain>();
		panelStatus=GetComponent<PanelStatus>();
		panelLoading=GetComponent<PanelLoading>();
		panelLottery=GetComponent<PanelLottery>();
		panelVip=GetComponent<PanelVip>();
		panelCharInfo=GetComponent<PanelCharInfo>();
		panelMercSelect=GetComponent<PanelMercSelect>();
		panelMercUp=GetComponent<PanelMercUp>();
		panelWarehouse=GetComponent<PanelWareHouse>();
		panelOption=GetComponent<PanelOption>();
		panelContact=GetComponent<PanelContact>();
		panelShop=GetComponent<PanelShop>();
		panelBuyDiamond=GetComponent<PanelBuyDiamond>();
		panelTask=GetComponent<PanelTask>();
		panelLevelSelect=GetComponent<PanelLevelSelect>();
		panelDungeonSelect=GetComponent<PanelDungeonSelect>();
		panelPreBattle=GetComponent<PanelPreBattle>();
		panelDailogue=GetComponent<PanelDailogue>();
		panelUncharted=GetComponent<PanelUncharted>();
        panelFreeDiamond = GetComponent<PanelFreeDiamond>();
        panelGunStatus = GetComponent<PanelGunStatus>();
        panelDaily = GetComponent<PanelDaily>();
        panelRedeem = GetComponent<PanelRedeem>();
        panelDungeonReward = GetComponent<PanelDungeonReward>();
        panelEntryLevelUp = GetComponent<PanelEntryLevelUp>();
        // The equip dialog must be assigned in the Inspector before Awake, since its events are
        // subscribed here.
        equipDialog.OnEquipNowBtnClick += OnEquipNowBtnClick;
        equipDialog.OnEquipLaterBtnClick += OnEquipLaterBtnClick;
        equipDialog.OnCloseBtnClick += OnEquipCloseBtnClick;
       
	}

	// Use this for initialization
	void Start () {
        // Applies the UI frame-rate cap from DataCenter when this scene starts.
        Application.targetFrameRate = DataCenter.fpsUI;
    }
	
	// Update is called once per frame
	void Update () {
 
	}

    /// <summary>
    /// 若名单中没有，显示购买
    /// </summary>
    public void ShowConfirmPayDialog (PayData.PayCategory category,string title,string content) {
        // Tries the poster set matching the currency first. Any category other than Coin or
        // Diamond leaves set null.
        SmartPosterSet set = null;
        switch (category) {
            case PayData.PayCategory.Coin:
                set = GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S21_No_Coin, true);
                break;
            case PayData.PayCategory.Diamond:
                set = GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S22_No_Diamond, true);
                break;
        }
        // A null set, either from RunPosterSet or from an unmatched category, falls back to the
        // plain confirm dialog with the given title and content.
        if (set == null) {
            ShowConfirmDialog(title,content);
        }
    }

    public ConfirmDialog GetConfirmDialog () {
        return confirmDialog;
    }

    /// <summary>
    /// Shows the dialog with an empty title.
    /// </summary>
    public void ShowConfirmDialog(string content){
		confirmDialog.EnterShow(string.Empty,content);
	}
	
	public void ShowConfirmDialog(string title,string content){
		confirmDialog.EnterShow(title,content);
	}
	
	//显示更换武器对话框
	public void ShowEquipDialog(string title,string content,EquipConfirmDialog.EquipTypes equipType,string equipGoodsID,string equipGoodsSeqID){
        // An empty title or content leaves the label's previous text in place, so text from an
        // earlier use can reappear.
        if (title != string.Empty){
            equipDialog.titleLabel.text = title;
        }
        if (content != string.Empty){
            equipDialog.contentLabel.text = content;
        }
        // The type and IDs are stored on the dialog so OnEquipNowBtnClick can read them after the
        // player confirms.
        equipDialog.EquipType = equipType;
        equipDialog.EquipGoodsID = equipGoodsID;
        equipDialog.EquipGoodsSeqID = equipGoodsSeqID;
        
        equipDialog.gameObject.SetActive(true);
    }

    private void OnEquipNowBtnClick(GameObject go)
    {
        switch (equipDialog.EquipType)
        {
            case EquipConfirmDialog.EquipTypes.EquipWeapon:
                // Weapons are equipped by their sequence ID, while skins on the next branch use
                // the goods ID.
                panelWarehouse.WeaponGroup.EquipWeapon(equipDialog.EquipGoodsSeqID);
                break;
            case EquipConfirmDialog.EquipTypes.EquipSkin:
                panelWarehouse.SkinGroup.EquipSkin(equipDialog.EquipGoodsID);
                break;        
        }
        // The dialog closes whichever type was handled; other types only close it.
        equipDialog.gameObject.SetActive(false);
    }
    private void OnEquipLaterBtnClick(GameObject go)
    {
        equipDialog.gameObject.SetActive(false);
    }
    private void OnEquipCloseBtnClick(GameObject go)
    {
        equipDialog.gameObject.SetActive(false);
    }

    public void ShowSellWeaponDialog(string weaponSeqID){
		sellWeaponDialog.WeaponSeqID=weaponSeqID;
		sellWeaponDialog.EnterShow();
	}
	
	public void ShowBuyEnergyDialog(){
		panelStatus.energyDialog.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Pushes a screen unless it is already on top, so repeated taps do not stack duplicates. For
	/// example, [Main, Shop] plus Shop stays [Main, Shop] and nothing is redrawn. An equal screen
	/// lower in the list is still pushed again.
	/// </summary>
	public void ShowNextPanel(PanelStack panelStack){
		if(panelStacks.Count>0 && panelStacks[panelStacks.Count-1].Equals(panelStack)){
			return;
		}
		panelStacks.Add(panelStack);
		ShowPanel(panelStack);
	}
	
	/// <summary>
	/// Pops the current screen and shows the one beneath it. For example, [Main, Shop, BuyDiamond]
	/// becomes [Main, Shop] and the Shop is shown.
	/// </summary>
	public void BackPrevPanel(){
		// With no history at all, Main is opened instead.
		if(panelStacks.Count==0){
			ShowNextPanel(PanelStack.Main);
			return;
		}
		panelStacks.RemoveAt(panelStacks.Count-1);
		// Popping the last entry, for example from [Main], leaves the list empty, so Main is
		// pushed again and the list becomes [Main].
		if(panelStacks.Count==0){
			Debug.Log("主页面中无法再返回上一个页面，默认显示主页面！");
			ShowNextPanel(PanelStack.Main);
			return;
		}
		PanelStack tempPanelStack=panelStacks[panelStacks.Count-1];
		ShowPanel(tempPanelStack);
	}
	
	/// <summary>
	/// Hides everything first, so each case only enables what its screen needs. A value with no
	/// case leaves every panel hidden.
	/// </summary>
	private void ShowPanel(PanelStack panelStack){
		HideAllPanel();
		switch(panelStack){
			case PanelStack.Login:
				// Records Login as the previous main screen in DataCenter.
				DataCenter.prevMainPanelStack=PanelStack.Login;
				
				goPanelLogin.SetActive(true);
				panelLogin.EnterShow();
			break;
			
			case PanelStack.Main:
				// Main, CharInfo and MercUp show the character dock; most other screens show only
				// the status bar.
				goPanelCharDock.SetActive(true);
				goPanelStatus.SetActive(true);
				panelMain.EnterShow();
			break;
			
			// Loading and Dailogue activate no panel GameObject here, so anything visible comes
			// from their EnterShow.
			case PanelStack.Loading:
				panelLoading.EnterShow();
			break;
			
			case PanelStack.Lottery:
				goPanelStatus.SetActive(true);
				panelLottery.EnterShow();
            break;
            
            case PanelStack.Vip:
				goPanelStatus.SetActive(true);
				panelVip.EnterShow();
			break;
			
			case PanelStack.CharInfo:
				goPanelCharDock.SetActive(true);
				goPanelStatus.SetActive(true);
				panelCharInfo.EnterShow();
			break;
			
			case PanelStack.MercSelect:
				goPanelStatus.SetActive(true);
				panelMercSelect.EnterShow();
			break;
			
			case PanelStack.MercUp:
				goPanelCharDock.SetActive(true);
				goPanelStatus.SetActive(true);
				panelMercUp.EnterShow();
			break;
			
			case PanelStack.Warehouse:
				goPanelStatus.SetActive(true);
				panelWarehouse.EnterShow();
			break;
			
			case PanelStack.Option:
				goPanelStatus.SetActive(true);
				panelOption.EnterShow();
			break;
			
			case PanelStack.Contact:
				goPanelStatus.SetActive(true);
				panelContact.EnterShow();
			break;
			
			case PanelStack.Shop:
				goPanelStatus.SetActive(true);
				panelShop.EnterShow();
			break;
			
			case PanelStack.BuyDiamond:
				goPanelStatus.SetActive(true);
				panelBuyDiamond.EnterShow();
			break;
			
			case PanelStack.Task:
				goPanelStatus.SetActive(true);
				panelTask.EnterShow();
			break;
			
			case PanelStack.LevelSelect:
				goPanelStatus.SetActive(true);
				panelLevelSelect.EnterShow();
			break;
			
			case PanelStack.DungeonSelect:
				goPanelStatus.SetActive(true);
				panelDungeonSelect.EnterShow();
			break;
			
			case PanelStack.PreBattleNormal:
				goPanelStatus.SetActive(true);
				panelPreBattle.EnterShow(BattleGameModes.Normal);
			break;
		case PanelStack.PreBattleDungeon:
			goPanelStatus.SetActive(true);
			panelPreBattle.EnterShow(BattleGameModes.Dungeon);
			break;
		case PanelStack.Dailogue:
				panelDailogue.EnterShow();
			break;	
		}
	}
	
	/// <summary>
	/// Also hides goPanelCampaign, which no ShowPanel case re-enables. goPanelRoot is not touched.
	/// </summary>
	public void HideAllPanel(){
		goPanelLogin.SetActive(false);
		goPanelMain.SetActive(false);
		goPanelStatus.SetActive(false);
		goPanelLoading.SetActive(false);
		goPanelVip.SetActive(false);
		goPanelLottery.SetActive(false);
		goPanelCharInfo.SetActive(false);
		goPanelMercSelect.SetActive(false);
		goPanelMercUp.SetActive(false);
		goPanelCampaign.SetActive(false);
		goPanelWarehouse.SetActive(false);
		goPanelOption.SetActive(false);
		goPanelContact.SetActive(false);
		goPanelShop.SetActive(false);
		goPanelBuyDiamond.SetActive(false);
		goPanelTask.SetActive(false);
		goPanelLevelSelect.SetActive(false);
		goPanelDungeonSelect.SetActive(false);
		goPanelPreBattle.SetActive(false);
		goPanelDailogue.SetActive(false);
        goPanelCharDock.SetActive(false);
	}
	
}
