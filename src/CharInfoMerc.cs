/*
 * Shows the selected merc slot in the character panel: stats and skill, a 3D model with its
 * weapon, the weapon info panels and the right-side panel layout. Refresh runs in a fixed order:
 * base button refresh, stats, model, weapon model, show mode, equipment panel, weapon detail,
 * panels. The weapon step needs the model first because the weapon hand is read from it, and show
 * mode needs both objects. Each step reads the slot through RoleCategoryBtn's ItemData, and the
 * model and stat steps return early when it is null. Button handlers open merc selection,
 * level-up, the shop or weapon enhance, or take the merc off the team.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharInfoMerc : CharInfoBase
{
    public MercWeaponSelectPanel weaponSelecter;

    public UILabel mercPower;
    public UILabel mercLevel;
    public UILabel mercExp;
    public UIProgressBar mercExpProgress;
    public UISprite mercSkillIcon;
    public UILabel mercSkillDec;
    public GameObject goMercLevelUpBtn;

    public GameObject infoPanelNoWeapon;
    public UISprite needGunTypeSprite;
    public UILabel needGunTypeLabel;
    public GameObject goNoGunEquipBtn;
    public GameObject infoPanelHasWeapon;
    public WeaponGridItem hasGunWeaponItem;

    public GameObject goMercExchangeBtn;
    public GameObject goMercClearBtn;

    // Use this for initialization
    void Start()
    {
        // A weapon change in the selector triggers a full Refresh, so the model, stats and weapon
        // panels pick up the new weapon.
        weaponSelecter.OnWeaponChanged = OnWeaponChanged;
        UIEventListener.Get(goMercLevelUpBtn).onClick = OnLevelUpBtnClick;
        UIEventListener.Get(goMercExchangeBtn).onClick = OnMercExchangeBtnClick; 
        UIEventListener.Get(goMercClearBtn).onClick = OnMercClearBtnClick;
        UIEventListener.Get(goNoGunEquipBtn).onClick += OnNoGunEquipBtnClick;
        hasGunWeaponItem.OnEquipBtnClick = OnHasGunEquipBtnClick;
        hasGunWeaponItem.OnEnhanceBtnClick = OnHasGunEnhanceBtnClick;
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region  外部调用接口

    public CharSelectItemMerc GetRoleCategoryBtn()
    {
        // Gives null when RoleCategoryBtn is not a merc button; GetSelectedItemData reads ItemData
        // straight from this result.
        return RoleCategoryBtn as CharSelectItemMerc;
    }

    private MercDataArchive GetSelectedItemData()
    {
        CharSelectItemMerc item = GetRoleCategoryBtn();
        return item.ItemData;
    }

    public override void SelectItem()
    {
        // Refresh runs first so the views match the slot before the empty-slot check; an empty
        // slot then also opens the merc selection panel.
        Refresh();

        if (!HasMercData())
        {
            EntryRoot.ShowNextPanel(PanelStack.MercSelect);
            return;
        }
    }

    public override void Refresh()
    {
        base.Refresh();

        UpdateCharDetail();

        UpdateSkin();
        UpdateWeaponSkin();
        EnterShowMode();
        UpdateEquips();

        UpdateWeaponDetail();

        UpdatePanels();
    }
    #endregion
    #region  私有方法实现

    private void UpdateCharDetail()
    {
        if (!HasMercData())
        {
            return;
        }

        MercDataArchive mercArchive = GetSelectedItemData();

        // TotalData is recomputed before P0Power is read, so the shown power matches the current
        // archive.
        mercArchive.TotalData.Refresh();
        MercData mercData = DataCenter.instance.GetMercData(mercArchive, true);
        MercSkillData mercSkillData = DataCenter.instance.GetMercSkillData(mercData, true);

        mercPower.text = "" + mercArchive.TotalData.P0Power;
        mercLevel.text = "" + mercArchive.Level;
        mercExp.text = "" + mercArchive.Exp + "/" + mercData.NextExp(mercArchive.Level);
        // Progress is exp over the amount needed at the current level, for example 30 of 120 gives
        // 0.25; the float cast keeps this from being integer division, which would give 0.
        mercExpProgress.value = (float)mercArchive.Exp / mercData.NextExp(mercArchive.Level);
        mercSkillIcon.spriteName = mercSkillData.Icon;
        mercSkillDec.text = mercSkillData.SkillDes;

        bool levelExpEnable = false;
        if (PanelMercUp.IsMercLevelUpEnable(mercArchive))
        {
            levelExpEnable = true;
        }

        // The level-up button's marker lights only when PanelMercUp reports that this merc can
        // level up.
        NotifyNewFlag newFlag = goMercLevelUpBtn.GetComponent<NotifyNewFlag>();
        newFlag.Refresh(levelExpEnable);
    }

    /// <summary>
    /// Builds the animator path from the equipped weapon's animation names, using the female name
    /// only for a female merc and the male name for any other gender. For example, AnimMale "A"
    /// gives "Roles/A".
    /// </summary>
    string QuerySkinAnimation(MercDataArchive mercArchive)
    {
        WeaponStarData weaponStar = mercArchive.GetEquipedWeapon();

        MercData mercData = DataCenter.instance.GetMercData(mercArchive, true);
        SkinGender mercGender = mercData.Gender;

        string animPath = string.Empty;
        switch (mercGender)
        {
            case SkinGender.Male:
                animPath = "Roles/" + weaponStar.WeaponBaseData.AnimMale;
                break;
            case SkinGender.Female:
                animPath = "Roles/" + weaponStar.WeaponBaseData.AnimFemale;
                break;
            default:
                animPath = "Roles/" + weaponStar.WeaponBaseData.AnimMale;
                break;
        }

        return animPath;
    }

    public bool HasMercData()
    {
        // An empty slot is a null ItemData on the selected button.
        MercDataArchive mercArchive = GetSelectedItemData();
        if (mercArchive == null)
        {
            return false;
        }
        return true;
    }

    private void UpdateSkin()
    {
        // The old model is removed before the empty-slot check, so an empty slot leaves no model
        // shown.
        ClearPlayerShow();

        // 佣兵数据缺失
        if (!HasMercData())
        {
            return;
        }

        MercDataArchive mercArchive = GetSelectedItemData();

        MercData mercData = DataCenter.instance.GetMercData(mercArchive, true);

        GameObject playerSkinObj = (GameObject)Resources.Load("Roles/" + mercData.Prefab);
        // The model takes the birth point's position and rotation, is parented to the birth
        // point's parent and gets its local scale.
        PanelRoot.GoPlayerShow = (GameObject)GameObject.Instantiate(playerSkinObj, PanelRoot.goCharBirthPoint.transform.position, PanelRoot.goCharBirthPoint.transform.rotation);
        PanelRoot.GoPlayerShow.transform.parent = PanelRoot.goCharBirthPoint.transform.parent;
        PanelRoot.GoPlayerShow.transform.localScale = PanelRoot.goCharBirthPoint.transform.localScale;
        // The instance is named MercID_SeqID, for example MercID M1 with SeqID 7 gives "M1_7".
        PanelRoot.GoPlayerShow.name = QueryPlayerShowName(mercArchive);
        // update animation
        PanelRoot.PlayerAnimator = PanelRoot.GoPlayerShow.transform.Find("Fbx_Char").GetComponent<Animator>();
        // The controller depends on both the merc's gender and the equipped weapon, and is loaded
        // from Resources by the path QuerySkinAnimation builds.
        string charAnimPath = QuerySkinAnimation(mercArchive);
        PanelRoot.PlayerAnimator.runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load(charAnimPath);
    }

    private string QueryPlayerShowName(MercDataArchive itemData)
    {
        return itemData.MercID + "_" + itemData.SeqID;
    }

    private void UpdateWeaponSkin()
    {
        // Clearing before the empty-slot check removes any weapon left from the previous slot.
        ClearWeaponShow();

        // 佣兵数据缺失
        if (!HasMercData())
        {
            return;
        }

        // GoPlayerShow must already be built by UpdateSkin; the weapon hand comes from its
        // WeaponControlMerc component and is stored on PanelRoot.
        WeaponControlMerc weaponController = PanelRoot.GoPlayerShow.GetComponent<WeaponControlMerc>();
        PanelRoot.WeaponHand = weaponController.weaponHand;

        MercDataArchive mercArchive = GetSelectedItemData();
        WeaponStarData weaponStar = mercArchive.GetEquipedWeapon();

        GameObject weaponObj = (GameObject)Resources.Load("Weapons/" + weaponStar.WeaponBaseData.Prefab);
        PanelRoot.GoWeaponShow = (GameObject)GameObject.Instantiate(weaponObj, PanelRoot.WeaponHand.position, PanelRoot.WeaponHand.rotation);
        PanelRoot.GoWeaponShow.transform.parent = PanelRoot.WeaponHand;
        // The weapon takes the birth point's local scale, the same scale given to the model.
        PanelRoot.GoWeaponShow.transform.localScale = PanelRoot.goCharBirthPoint.transform.localScale;
        PanelRoot.GoWeaponShow.name = weaponStar.WeaponID;
    }

    /// <summary>
    /// 是否有可用武器（根据武器类型）
    /// </summary>
    /// <returns></returns>
    private bool HasMercWeaponLeft()
    {
        // Scans every weapon the player owns and returns true at the first one whose base type
        // matches the merc's weapon type and that is neither hidden nor equipped. A matching
        // weapon that is already equipped is skipped. With no such weapon the result is false.
        MercDataArchive mercArchive = GetSelectedItemData();
        MercData mercData = DataCenter.instance.GetMercData(mercArchive, true);

        Dictionary<string, WeaponDataArchive> weaponArchives = DataCenter.instance.PlayerArchive.WeaponDatas;
        foreach (string weaponSeqID in weaponArchives.Keys)
        {
            WeaponDataArchive weaponArchive = weaponArchives[weaponSeqID];
            WeaponStarData weaponStar = DataCenter.instance.GetWeaponStarData(weaponArchive.WeaponID, true);

            if (weaponStar.WeaponBaseData.WeaponType == mercData.WeaponType)
            {
                if (weaponArchive.IsHdieWeapon)
                {
                    continue;
                }

                if (weaponArchive.Equip)
                {
                    continue;
                }

                //找到了未被装备的武器！
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 根据类型判断是否为已装备武器
    /// 武器表中需与武器类型 一一对应！！！
    /// </summary>
    /// <returns></returns>
    private bool IsWeaponEquiped()
    {
        // The archive is read without a null check, so UpdateWeaponDetail checks HasMercData
        // before calling this.
        return GetSelectedItemData().WeaponEquip;
    }

    private void EnterShowMode()
    {
        // 佣兵数据缺失
        if (!HasMercData())
        {
            return;
        }

        // Both objects built by UpdateSkin and UpdateWeaponSkin must exist here, so this step has
        // to run after both.
        RoleMerc mercController = PanelRoot.GoPlayerShow.GetComponent<RoleMerc>();
        mercController.ShowMode();

        WeaponArmPlayer weaponPlayercontroller = PanelRoot.GoWeaponShow.GetComponent<WeaponArmPlayer>();
        weaponPlayercontroller.ShowMode();
    }

    private void UpdateEquips()
    {
        // The shared equipment panel is switched with SelectMerc before its Refresh, so it
        // refreshes for the merc.
        PanelRoot.EquipsPanel.SelectMerc();
        PanelRoot.EquipsPanel.Refresh();
    }

    /// <summary>
    /// 更新武器详细信息，根据已解锁与未解锁显示左右侧UI
    /// </summary>
    private void UpdateWeaponDetail()
    {
        bool weaponEquiped = false;

        // The has-weapon panel shows only for a present merc whose archive sets WeaponEquip.
        // Otherwise the no-weapon panel shows, with the needed gun type filled in when a merc
        // exists.
        if (HasMercData() && IsWeaponEquiped())
        {
            weaponEquiped = true;
        }

        if (weaponEquiped)
        {
            infoPanelHasWeapon.SetActive(true);
            infoPanelNoWeapon.SetActive(false);
            MercDataArchive mercArchive = GetSelectedItemData();
            // The equipped weapon is looked up by the merc's WeaponSeqID and handed to the grid
            // item for display.
            WeaponDataArchive weaponArchive = DataCenter.instance.PlayerArchive.GetWeaponArchive(mercArchive.WeaponSeqID);
            hasGunWeaponItem.dataArchive = weaponArchive;
            hasGunWeaponItem.RefreshInMercDetail();
        }
        else
        {
            infoPanelHasWeapon.SetActive(false);
            infoPanelNoWeapon.SetActive(true);

            MercDataArchive mercArchive = GetSelectedItemData();
            if (mercArchive != null)
            {
                WeaponStarData starData = mercArchive.GetEquipedWeapon();
                needGunTypeSprite.spriteName = starData.WeaponBaseData.WeaponTypeSprite();
                needGunTypeLabel.text = starData.WeaponBaseData.WeaponTypeDsp();
            }
        }
    }

    /// <summary>
    /// 更新右侧界面UI
    /// </summary>
    private void UpdatePanels()
    {
        CharSelectItemMerc equipBtn = GetRoleCategoryBtn();
        // The merc and equipment panels show only for an equipped slot; the player info panel
        // stays hidden either way.
        if (equipBtn.IsEquiped)
        {
            PanelRoot.infoPanelPlayer.SetActive(false);
            PanelRoot.infoPanelMerc.SetActive(true);
            PanelRoot.infoPanelEquips.SetActive(true);
        }
        else // 未装备佣兵不显示列表
        {
            PanelRoot.infoPanelPlayer.SetActive(false);
            PanelRoot.infoPanelMerc.SetActive(false);
            PanelRoot.infoPanelEquips.SetActive(false);
        }
    }

    #endregion

    #region  事件响应
    private void OnWeaponChanged()
    {
        Refresh();
    }

    private void OnLevelUpBtnClick(GameObject go)
    {
        Debug.Log("佣兵升级");
        EntryRoot.ShowNextPanel(PanelStack.MercUp);
    }

    private void OnNoGunEquipBtnClick(GameObject go)
    {
        Debug.Log("佣兵武器装备");
        // With a free weapon of the merc's type, the selector opens for this merc. Otherwise a
        // confirm dialog offers the shop, and OnGoWeaponClick is attached to its OK event.
        if (HasMercWeaponLeft())
        {
            weaponSelecter.MercItemData = GetSelectedItemData();
            weaponSelecter.EnterShow();
        }
        else
        {
            ConfirmDialog confirmDialog = EntryRoot.GetConfirmDialog();
            confirmDialog.OnOkBtnClick += OnGoWeaponClick;
            EntryRoot.ShowConfirmDialog("您的佣兵未找到合适武器，\n是否前往商店购买？");
        }
    }

    private void OnHasGunEquipBtnClick(GameObject go)
    {
        Debug.Log("佣兵武器切换");
        if (HasMercWeaponLeft())
        {
            weaponSelecter.MercItemData = GetSelectedItemData();
            weaponSelecter.EnterShow();
        }
        else
        {
            ConfirmDialog confirmDialog = EntryRoot.GetConfirmDialog();
            confirmDialog.OnOkBtnClick += OnGoWeaponClick;
            EntryRoot.ShowConfirmDialog("您的佣兵未找到合适武器，\n是否前往商店购买？");
        }
    }

    /// <summary>
    /// Opens the shop with the weapon group set to the merc's weapon type. It then detaches itself
    /// from the dialog's OK event, so the subscription added by a tap lasts for one confirmation.
    /// </summary>
    private void OnGoWeaponClick(GameObject confirmDialog)
    {
        MercDataArchive mercArchive = GetSelectedItemData();
        MercData mercData = DataCenter.instance.GetMercData(mercArchive, true);

        EntryRoot.panelShop.SetSpecialToggle(2);
        // 武器类型的ID就是在工具栏中的ID...
        EntryRoot.panelShop.WeaponGroup.SetSpecialToggle(mercData.WeaponType);

        EntryRoot.ShowNextPanel(PanelStack.Shop);

        ConfirmDialog confirmDlg = EntryRoot.GetConfirmDialog();
        confirmDlg.OnOkBtnClick -= OnGoWeaponClick;
    }

    private void OnHasGunEnhanceBtnClick(GameObject go)
    {
        Debug.Log("佣兵武器升级");
        // Reads the weapon archive from the clicked object's WeaponGridItem and opens the enhance
        // view for it.
        WeaponGridItem weaponItem = go.GetComponent<WeaponGridItem>();
        EntryRoot.panelGunStatus.ShowWeaponEnhance(weaponItem.dataArchive);
    }

    private void OnMercExchangeBtnClick(GameObject go)
    {
        Debug.Log("佣兵替换");
        EntryRoot.ShowNextPanel(PanelStack.MercSelect);
    }

    private void OnMercClearBtnClick(GameObject go)
    {
        Debug.Log("佣兵下阵");
        CharSelectItemMerc mercCategoryBtn = GetRoleCategoryBtn();

        // Empties the stored seq ID of the team position this button stands for; a position
        // outside the four cases only logs.
        switch (mercCategoryBtn.EquipNoInTeam)
        {
            case MercDataArchive.MercNoInTeam.No1:
                DataCenter.instance.PlayerArchive.MercSeqID1 = string.Empty;
                break;
            case MercDataArchive.MercNoInTeam.No2:
                DataCenter.instance.PlayerArchive.MercSeqID2 = string.Empty;
                break;
            case MercDataArchive.MercNoInTeam.No3:
                DataCenter.instance.PlayerArchive.MercSeqID3 = string.Empty;
                break;
            case MercDataArchive.MercNoInTeam.No4:
                DataCenter.instance.PlayerArchive.MercSeqID4 = string.Empty;
                break;
            default:
                Debug.Log("佣兵下阵目标位置错误！" + mercCategoryBtn.EquipNoInTeam);
                break;
        }

        // After the slot is cleared, the panel switches back to the player view.
        PanelRoot.SelectPlayer();
    }
    #endregion
}
