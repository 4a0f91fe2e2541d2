/*
 * Drives the merc level-up and star-up screen for the merc selected in panelCharInfo. EnterShow
 * stores that merc in StarUpMercArchive, clears the material selection and calls Refresh, which
 * redraws stats, the level-up panel and the star-up panel from the archive. A merc below the max
 * level for its star gets the level-up panel, costed by QueryLevelUpCost. A merc at exactly that
 * level gets the star-up panel, fed by selections in MercStarUpSelectPanel. Button handlers
 * recheck costs, spend goods or mercs, then Refresh; the static checks work without the panel.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * 佣兵升级、进阶界面。
 */
public class PanelMercUp : MonoBehaviour
{
	// 界面：
	public UILabel mercNameLabel;
	public UILabel mercPowerLabel;
	public UILabel mercLevelLabel;
	public UILabel mercExpLabel;
	public UIProgressBar mercExpProgress;
	public UILabel mercHpLabel;
	public UILabel mercDefLabel;
	public UILabel mercAttkLabel;
	public UILabel compareHpLabel;
	public UILabel compareDefLabel;
	public UILabel compareAttkLabel;
	
	public List<GameObject> mercGoStars = new List<GameObject> ();
	
	public GameObject goLevelUpPanel;
	public UILabel expCardLabel1;
	public UILabel expCardLabel2;
	public UILabel expCardLabel3;
	public UILabel levelUpExpLabel;
	public UILabel levelUpCoinLabel;
	public GameObject goLevelUpBtn;
	
	public GameObject goStarUpPanel;
	public GameObject goStarUpAddBtn1;
	public GameObject goStarUpAddBtn2;
	public UISprite starUpHasMateIcon;
	public UILabel starUpHasMateNumLabel;
	public List<GameObject> starUpHasMateGoStars = new List<GameObject> ();
	public UISprite starUpNeedMateIcon;
	public UILabel starUpNeedMateNumLabel;
	public List<GameObject> starUpNeedMateGoStars = new List<GameObject> ();
	public GameObject goStarUpBtn;
	
	public MercStarUpSelectPanel mercSelectPanel;
	
	public GameObject backBtn;

	private EntryUIController entryController;

	/// <summary>
	/// The merc being upgraded. EnterShow sets it, and every refresh and button handler reads it,
	/// so it must be set before any of them run.
	/// </summary>
	public MercDataArchive StarUpMercArchive
	{
		get;
		set;
	}
	
	void Awake ()
	{
		entryController = this.GetComponent<EntryUIController>();
	}
	
	void Start ()
	{
		UIEventListener.Get (this.backBtn).onClick += OnBackBtnClick;
		
		UIEventListener.Get (this.goLevelUpBtn).onClick += OnLevelUpBtnClick;
		
		UIEventListener.Get (this.goStarUpBtn).onClick += OnStarUpBtnClick;
		UIEventListener.Get (this.goStarUpAddBtn1).onClick += OnStarUpAddBtn1Click;
		UIEventListener.Get (this.goStarUpAddBtn2).onClick += OnStarUpAddBtn2Click;
		
		mercSelectPanel.OnSelectChanged += OnMercStarUpSelectChanged;
	}
	
	void Update ()
	{
	}
	
	void OnDestroy ()
	{
	}
	
	public void EnterShow ()
	{
		// Leaves the panel closed when the selected role button is not a merc.
		if (! entryController.panelCharInfo.MercGroup.RoleCategoryBtn.IsMerc ())
		{
			Debug.Log ("已选中主角，无法显示佣兵升级界面！");
			return;
		}
		entryController.goPanelMercUp.SetActive (true);
		
		CharSelectItemMerc mercSelect = entryController.panelCharInfo.MercGroup.GetRoleCategoryBtn ();
		StarUpMercArchive = mercSelect.ItemData;
		
		// Clearing first means the star-up counts start at zero for the newly chosen merc.
		mercSelectPanel.ClearSelected ();
		
		Refresh ();
	}
	
	public void Refresh ()
	{
		MercDataArchive itemData = StarUpMercArchive;

		this.UpdateMercDetail (itemData);
		this.UpdateLevelUpDetail (itemData);
		this.UpdateStarUpDetail (itemData);
	}
	
	private void UpdateMercDetail (MercDataArchive itemData)
	{
		MercData mercData = DataCenter.instance.GetMercData (itemData);

		int curLevel = itemData.Level;
		// At max level nextLevel is clamped to curLevel, so all three stat differences are zero
		// and UpdateDiffLabel hides the compare labels.
		int nextLevel = curLevel + 1;
		int maxLevel = WeaponQuality.QueryMaxLevelMerc ();
		
		if (nextLevel > maxLevel)
		{
			nextLevel = maxLevel;
		}
		
		this.mercNameLabel.text = mercData.Name;
		this.mercPowerLabel.text = string.Empty + itemData.TotalData.P0Power;
		this.mercLevelLabel.text = string.Empty + curLevel;
		this.mercExpLabel.text = string.Empty + itemData.Exp + "/" + mercData.NextExp (itemData.Level);
		// Progress is current exp divided by the exp needed to reach the next level.
		this.mercExpProgress.value = (float)itemData.Exp / (float)mercData.NextExp (curLevel);

		this.mercHpLabel.text = string.Empty + itemData.TotalData.P10Hp;
		this.mercDefLabel.text = string.Empty + itemData.TotalData.P11Def;
		this.mercAttkLabel.text = string.Empty + itemData.TotalData.P1Attack;
		
		this.UpdateDiffLabel (mercData.P1Hp (curLevel), mercData.P1Hp (nextLevel), this.compareHpLabel);
		this.UpdateDiffLabel (mercData.P3Def (curLevel), mercData.P3Def (nextLevel), this.compareDefLabel);
		this.UpdateDiffLabel (mercData.P2Attk (curLevel), mercData.P2Attk (nextLevel), this.compareAttkLabel);
			
		WeaponQuality.UpdateStars (itemData.Star, this.mercGoStars);
	}
	
	private void UpdateDiffLabel (int v1, int v2, UILabel diffLabel)
	{
		int diffInt = v2 - v1;

		// A zero difference hides the label; the text and colour below are still set but not
		// shown.
		if (diffInt == 0)
		{
			diffLabel.gameObject.SetActive (false);
		}
		else
		{
			diffLabel.gameObject.SetActive (true);
		}

		if (diffInt > 0)
		{
			Color green = new Color (0, 1f, 0.09f);
			diffLabel.color = green;
			diffLabel.text = "+" + diffInt;
		}
		else
		{
			diffLabel.color = Color.red;
			diffLabel.text = "-" + diffInt;
		}
	}
	
	private void UpdateLevelUpDetail (MercDataArchive itemData)
	{
		// Below its star's max level a merc can level up; at that level CanStarUp takes over
		// instead. If the level is above the max, both panels are hidden.
		bool canLevelUp = this.CanLevelUp (itemData);

		if (! canLevelUp)
		{
			this.goLevelUpPanel.SetActive (false);
			return;
		}
		else
		{
			this.goLevelUpPanel.SetActive (true);
		}

		MercLevelUpData levelUpCost = QueryLevelUpCost (itemData);

		this.UpdateExpCostLabel (this.expCardLabel1, levelUpCost.HasAmount1, levelUpCost.CostAmount1);
		this.UpdateExpCostLabel (this.expCardLabel2, levelUpCost.HasAmount2, levelUpCost.CostAmount2);
		this.UpdateExpCostLabel (this.expCardLabel3, levelUpCost.HasAmount3, levelUpCost.CostAmount3);

		this.levelUpExpLabel.text = "x" + levelUpCost.CostTotalExp;

		if (IsExpCardEnough (levelUpCost))
		{
			this.levelUpExpLabel.color = Color.white;
		}
		else
		{
			this.levelUpExpLabel.color = Color.red;
		}

		this.levelUpCoinLabel.text = "x" + levelUpCost.CostLevelUpCoin;

		if (IsCoinEnough (levelUpCost))
		{
			this.levelUpCoinLabel.color = Color.white;
		}
		else
		{
			this.levelUpCoinLabel.color = Color.red;
		}
	}
	
	/// <summary>
	/// Splits the exp still needed across the three props, largest first, where Param is the exp
	/// one unit gives; any shortfall of a larger prop is pushed down to the next smaller one, and
	/// prop 1 is rounded up. Example: Params 1000, 100 and 10, need 2350, owned 1, 5 and 20. Prop 3
	/// wants 2 but has 1, leaving 1350. Prop 2 wants 13 but has 5, leaving 850. Prop 1 wants 85.
	/// The total is 2350, and IsExpCardEnough fails because 85 exceeds 20.
	/// </summary>
	public static MercLevelUpData QueryLevelUpCost (MercDataArchive itemData)
	{
		MercLevelUpData levelUpData = new MercLevelUpData ();
		PropData propData1 = DataCenter.instance.GetPropData ("66101");
		PropData propData2 = DataCenter.instance.GetPropData ("66102");
		PropData propData3 = DataCenter.instance.GetPropData ("66103");
		
		levelUpData.HasAmount1 = DataCenter.instance.PlayerArchive.GetPropAmount ("66101");
		levelUpData.HasAmount2 = DataCenter.instance.PlayerArchive.GetPropAmount ("66102");
		levelUpData.HasAmount3 = DataCenter.instance.PlayerArchive.GetPropAmount ("66103");

		MercData mercData = DataCenter.instance.GetMercData (itemData);

		// A need of zero or less is only logged; the split below still runs on it.
		int needExp = mercData.NextExp (itemData.Level) - itemData.Exp;

		if (needExp <= 0)
		{
			Debug.Log ("升级所需经验错误！" + needExp);
		}

		// Each flag records that more of that prop is owned than the split used, so one extra unit
		// of it can stand in for a shortfall of prop 1.
		bool mutiple1 = false;
		bool mutiple2 = false;
		bool mutiple3 = false;

		levelUpData.CostAmount3 = needExp / propData3.Param;
		needExp = needExp % propData3.Param;

		int deta3 = levelUpData.CostAmount3 - levelUpData.HasAmount3;

		if (deta3 > 0)
		{
			levelUpData.CostAmount3 = levelUpData.HasAmount3;
			needExp += deta3 * propData3.Param;
		}
		else if (deta3 < 0)
		{
			mutiple3 = true;
		}

		levelUpData.CostAmount2 = needExp / propData2.Param;
		needExp = needExp % propData2.Param;

		int deta2 = levelUpData.CostAmount2 - levelUpData.HasAmount2;

		if (deta2 > 0)
		{
			levelUpData.CostAmount2 = levelUpData.HasAmount2;
			needExp += deta2 * propData2.Param;
		}
		else if (deta2 < 0)
		{
			mutiple2 = true;
		}

		levelUpData.CostAmount1 = needExp / propData1.Param;
		needExp = needExp % propData1.Param;

		if (needExp > 0)
		{
			levelUpData.CostAmount1++;
		}

		int deta1 = levelUpData.CostAmount1 - levelUpData.HasAmount1;

		// When prop 1 falls short, one more unit of prop 2 (or else prop 3) replaces all of prop
		// 1. Example: Params 1000, 100 and 10, need 150, owned 0, 3 and 2. Prop 2 uses 1 of 3, and
		// prop 1 needs 5 but has 2, so prop 2 becomes 2, prop 1 becomes 0, and total exp is 200.
		// With neither flag set, the shortfall stays.
		if (deta1 > 0)
		{
			if (mutiple2)
			{
				levelUpData.CostAmount2++;
				levelUpData.CostAmount1 = 0;
			}
			else if (mutiple3)
			{
				levelUpData.CostAmount3++;
				levelUpData.CostAmount1 = 0;
			}
		}

		// The total is rebuilt from the final counts, so it includes any overshoot from the
		// fallback; LevelUp receives this value.
		levelUpData.CostTotalExp = levelUpData.CostAmount3 * propData3.Param + 
			levelUpData.CostAmount2 * propData2.Param +
				levelUpData.CostAmount1 * propData1.Param;

		levelUpData.CostLevelUpCoin = WeaponQuality.QueryLevelUpCoin (itemData.Level);
		
		return levelUpData;
	}
	
	public static bool IsExpCardEnough (MercLevelUpData levelUpCost)
	{
		// Enough only when no prop's cost exceeds the amount owned.
		if (levelUpCost.CostAmount1 > levelUpCost.HasAmount1 || 
			levelUpCost.CostAmount2 > levelUpCost.HasAmount2 || 
				levelUpCost.CostAmount3 > levelUpCost.HasAmount3)
		{
			return false;
		}
		return true;
	}

	public static bool IsCoinEnough (MercLevelUpData levelUpCost)
	{
		if (DataCenter.instance.PlayerArchive.Coin >= levelUpCost.CostLevelUpCoin)
		{
			return true;
		}
		return false;
	}

	public static bool IsBeyondRoleLevel (MercDataArchive itemData)
	{
		// Blocks once the merc's level reaches the role level, so levelling is allowed only while
		// strictly below it.
		if (itemData.Level >= DataCenter.instance.PlayerArchive.RoleData.RoleLevel)
		{
			return true;
		}
		return false;
	}

	private void UpdateExpCostLabel (UILabel expCardLabel, int amount, int costAmount)
	{
		expCardLabel.text = "现有:" + amount + " 消耗:" + costAmount;
		if (amount >= costAmount)
		{
			expCardLabel.color = Color.white;
		}
		else
		{
			expCardLabel.color = Color.red;
		}
	}

	private bool CanLevelUp (MercDataArchive itemData)
	{
		int curMaxLevel = WeaponQuality.QueryMaxLevel (itemData.Star);

		if (curMaxLevel > itemData.Level)
		{
			return true;
		}
		return false;
	}


	private void UpdateStarUpDetail (MercDataArchive itemData)
	{
		bool canStarUp = this.CanStarUp (itemData);

		if (! canStarUp)
		{
			this.goStarUpPanel.SetActive (false);
			return;
		}
		else
		{
			this.goStarUpPanel.SetActive (true);
		}

		// Material star and count both come from the merc's current star; both star rows show the
		// required material star.
		int starUpNeedMateStar = WeaponQuality.QueryMercStarUpMaterialStar (itemData.Star);
		int starUpNeedMateCount = WeaponQuality.QueryMercStarUpMaterialCount (itemData.Star);

		MercData mercData = DataCenter.instance.GetMercData (itemData);

		// The first add button shows when nothing is selected and the second once anything is;
		// both open the same selection panel.
		if (mercSelectPanel.GetSelectedCount () == 0)
		{
			goStarUpAddBtn1.SetActive(true);
			goStarUpAddBtn2.SetActive(false);
		}
		else
		{
			goStarUpAddBtn1.SetActive(false);
			goStarUpAddBtn2.SetActive(true);
		}

		this.starUpHasMateIcon.spriteName = mercData.Icon;
		this.starUpHasMateNumLabel.text = string.Empty + mercSelectPanel.GetSelectedCount ();
		WeaponQuality.UpdateStars (starUpNeedMateStar, this.starUpHasMateGoStars);

		this.starUpNeedMateIcon.spriteName = mercData.Icon;
		this.starUpNeedMateNumLabel.text = string.Empty + starUpNeedMateCount;
		WeaponQuality.UpdateStars (starUpNeedMateStar, this.starUpNeedMateGoStars);

		// Star-up is offered only when the selected count equals the required count exactly.
		if (mercSelectPanel.GetSelectedCount () == starUpNeedMateCount)
		{
			this.goStarUpBtn.SetActive (true);
		}
		else
		{
			this.goStarUpBtn.SetActive (false);
		}
	}

	private bool CanStarUp (MercDataArchive itemData)
	{
		int curMaxLevel = WeaponQuality.QueryMaxLevel (itemData.Star);

		if (curMaxLevel == itemData.Level)
		{
			return true;
		}
		return false;
	}

	private void SelectBackMerc ()
	{
		CharSelectItemMerc mercSelect = entryController.panelCharInfo.MercGroup.GetRoleCategoryBtn ();
		entryController.panelCharInfo.EnterSelectMerc = mercSelect.EquipNoInTeam;
	}

	private void OnBackBtnClick (GameObject go)
	{
		// EnterSelectMerc is set before going back so that the previous panel receives it.
		this.SelectBackMerc ();
		entryController.BackPrevPanel ();
	}

	private void OnLevelUpBtnClick (GameObject go)
	{
		Debug.Log ("佣兵升级！");

		MercDataArchive itemData = StarUpMercArchive;
		// The cost is recomputed on click rather than read from the displayed labels, so current
		// inventory is used.
		MercLevelUpData levelUpCost = PanelMercUp.QueryLevelUpCost (itemData);

		if (! IsExpCardEnough (levelUpCost))
		{
			this.entryController.ShowConfirmDialog ("无法升级，经验卡不足！");
			return;
		}

		if (! IsCoinEnough (levelUpCost))
		{
			this.entryController.ShowConfirmDialog ("无法升级，金币不足！");
			return;
		}

		if (IsBeyondRoleLevel (itemData))
		{
			this.entryController.ShowConfirmDialog ("升级失败，佣兵等级不能大于人物等级！");
			return;
		}

		// Goods are spent only after all three checks pass, and the exp applied is CostTotalExp,
		// which can exceed what was needed.
		itemData.LevelUp (levelUpCost.CostTotalExp);

		DataCenter.instance.CostGoods ("63002", levelUpCost.CostLevelUpCoin, GoodsCostReasons.MercLevelUp);
		DataCenter.instance.CostGoods ("66101", levelUpCost.CostAmount1, GoodsCostReasons.MercLevelUp);
		DataCenter.instance.CostGoods ("66102", levelUpCost.CostAmount2, GoodsCostReasons.MercLevelUp);
		DataCenter.instance.CostGoods ("66103", levelUpCost.CostAmount3, GoodsCostReasons.MercLevelUp);

		// Refresh redraws this panel from the merc's new level and exp.
		this.Refresh ();
		
		DataCenter.instance.ChangeCharInfo();
	}

	/// <summary>
	/// Runs the same three checks, in the same order, as the level-up button, but without dialogs;
	/// CanLevelUp is not part of them.
	/// </summary>
	public static bool IsMercLevelUpEnable (MercDataArchive itemData)
	{
		MercLevelUpData levelUpCost = QueryLevelUpCost (itemData);

		if (! IsExpCardEnough (levelUpCost))
		{
			return false;
		}
		
		if (! IsCoinEnough (levelUpCost))
		{
			return false;
		}
		
		if (IsBeyondRoleLevel (itemData))
		{
			return false;
		}

		return true;
	}

	private void OnStarUpBtnClick (GameObject go)
	{
		Debug.Log ("佣兵进阶！");

		int starUpNeedMateCount = WeaponQuality.QueryMercStarUpMaterialCount (StarUpMercArchive.Star);

		// Requires the selected count to equal the needed count, the same rule that shows the
		// button.
		if (starUpNeedMateCount != this.mercSelectPanel.GetSelectedCount ())
		{
			this.entryController.ShowConfirmDialog ("佣兵数量不够，无法进阶！");
			return;
		}

		StarUpMercArchive.StarUp ();

		// The selected list is read before ClearSelected so that each chosen merc is consumed.
		List<MercDataArchive> selectedArchives = this.mercSelectPanel.SelectedArchives;

		for (int i = 0; i < selectedArchives.Count; i++)
		{
			DataCenter.instance.CostMerc (selectedArchives [i]);
		}

		mercSelectPanel.ClearSelected ();

		this.Refresh ();
	}

	private void OnStarUpAddBtn1Click (GameObject go)
	{
		Debug.Log ("弹出佣兵进阶材料！未选");

		// The selection panel opens only when GetValidArchives finds at least one merc for this
		// target.
		int validMercCount = MercStarUpSelectPanel.GetValidArchives (StarUpMercArchive).Count;

		if (validMercCount == 0)
		{
			this.entryController.ShowConfirmDialog ("仓库中未找到可进阶佣兵！");
			return;
		}

		// The target merc is handed over before EnterShow so the panel has it when it opens.
		this.mercSelectPanel.StarUpMercArchive = this.StarUpMercArchive;
		mercSelectPanel.EnterShow ();
	}

	private void OnStarUpAddBtn2Click (GameObject go)
	{
		Debug.Log ("弹出佣兵进阶材料！已选部分");

		int validMercCount = MercStarUpSelectPanel.GetValidArchives (StarUpMercArchive).Count;
		if (validMercCount == 0)
		{
			this.entryController.ShowConfirmDialog ("仓库中未找到可进阶佣兵！");
			return;
		}

		this.mercSelectPanel.StarUpMercArchive = this.StarUpMercArchive;
		mercSelectPanel.EnterShow ();
	}

	private void OnMercStarUpSelectChanged (GridItemMerc gridItem)
	{
		// Any selection change redraws only the star-up part: counts, add buttons and star-up
		// button.
		this.UpdateStarUpDetail (StarUpMercArchive);
	}
}
