/*
 * Shows the player character in the character panel: stats built from role, skin, equipment and
 * one chosen weapon, a 3D model holding the main weapon, the equipment panel and the player panel
 * layout. Refresh runs in a fixed order: base button refresh, stats, model, weapon, show mode,
 * equipment, panels. The weapon step reads the weapon hand from the model built just before it,
 * and show mode needs both objects. Unlike the merc view, it has no empty case and builds the
 * model on every refresh.
 */
using UnityEngine;

public class CharInfoPlayer : CharInfoBase
{
    public UILabel playerPower;
    public UILabel playerLevel;
    public UILabel playerExp;
    public UIProgressBar playerExpProgress;
    public UILabel playerHp;
    public UILabel playerDef;
    public UILabel playerCritical;
    public UILabel playerChangeMag;
    public UILabel playerAttack;
    public UILabel playerPierce;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    #region  外部调用接口
    public CharSelectItemPlayer GetRoleCategoryBtn()
    {
        return RoleCategoryBtn as CharSelectItemPlayer;
    }

    public override void SelectItem()
    {
        // The player button's toggle is turned on before the refresh, so the button shows as
        // selected.
        UIToggle playerToggle = RoleCategoryBtn.GetComponent<UIToggle>();
        playerToggle.value = true;

        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();

        UpdateCharDetail();

        UpdateSkin();
        UpdateWeapon();
        EnterShowMode();
        UpdateEquips();

        UpdatePanels();
    }
    #endregion
    #region  私有方法实现

    private void UpdateCharDetail()
    {
        // TotalData is recomputed first, so the power, HP and defence read below match the current
        // equipment.
        DataCenter.instance.PlayerArchive.RoleData.TotalData.Refresh();
        PlayerArchive data = DataCenter.instance.PlayerArchive;
        RoleData roleData = DataCenter.instance.GetDefaultRoleData();
        EquipData equipData = data.RoleData.TotalData.TotalEquipData;
        PlayerSkinData skinData = DataCenter.instance.GetDefaultPlayerSkinData();

        WeaponData weaponData1 = DataCenter.instance.GetWeapon1().WeaponBaseData;
        WeaponDataArchive weaponArchive1 = data.GetWeaponArchive(data.WeaponSeqID1);
        WeaponData weaponData2 = DataCenter.instance.GetWeapon2().WeaponBaseData;
        WeaponDataArchive weaponArchive2 = data.GetWeaponArchive(data.WeaponSeqID2);

        // The weapon stats come from a new WeaponData filled from the shown weapon, then adjusted
        // by skin, role and equipment, in that order.
        WeaponData usedWeaponData = new WeaponData();

        // ShowWeapon 1 selects weapon 1, and any other value selects weapon 2; the level comes
        // from that weapon's archive.
        if (data.RoleData.ShowWeapon == 1)
        {
            usedWeaponData.CopyDataFrom(weaponData1);
            usedWeaponData.EquipLevel = weaponArchive1.Level;
        }
        else
        {
            usedWeaponData.CopyDataFrom(weaponData2);
            usedWeaponData.EquipLevel = weaponArchive2.Level;
        }
        usedWeaponData.ApplySkin(skinData);
        usedWeaponData.ApplyRoleData(roleData);
        usedWeaponData.ApplyEquipData(equipData);

        playerPower.text = "" + DataCenter.instance.PlayerArchive.RoleData.TotalData.Power;
        playerLevel.text = "" + data.RoleData.RoleLevel;
        playerExp.text = "" + data.Exp + "/" + roleData.NextExp;
        // Exp over the role's NextExp, for example 45 of 180 gives 0.25; the float cast avoids
        // integer division.
        playerExpProgress.value = (float)data.Exp / roleData.NextExp;
        playerHp.text = "" + DataCenter.instance.PlayerArchive.RoleData.TotalData.Hp;
        playerDef.text = "" + DataCenter.instance.PlayerArchive.RoleData.TotalData.Def;
        // Weapon stats are floored for display, so 12.9 shows as 12.
        playerCritical.text = "" + Mathf.FloorToInt(usedWeaponData.EquipP2Critical);
        playerChangeMag.text = "" + Mathf.FloorToInt(usedWeaponData.EquipP4Mag);
        playerAttack.text = "" + Mathf.FloorToInt(usedWeaponData.EquipP1Attack);
        playerPierce.text = "" + Mathf.FloorToInt(usedWeaponData.EquipP11Pierce);
    }

    /// <summary>
    /// Chooses the animation name by skin gender, with any gender other than Female using the male
    /// name, and prefixes "Roles/" for Resources.Load.
    /// </summary>
    string QuerySkinAnimation(PlayerSkinData playerSkinData, WeaponDataArchive weaponArchive)
    {
        WeaponStarData weaponStar = DataCenter.instance.GetWeaponStarData(weaponArchive.WeaponID, true);

        string animPath = string.Empty;
        switch (playerSkinData.Gender)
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

    private void UpdateSkin()
    {
        ClearPlayerShow();

        PlayerSkinData playerSkinData = DataCenter.instance.GetDefaultPlayerSkinData();

        GameObject playerSkinObj =(GameObject)Resources.Load("Roles/" + playerSkinData.Prefab);
        PanelRoot.GoPlayerShow = (GameObject)GameObject.Instantiate(playerSkinObj, PanelRoot.goCharBirthPoint.transform.position, PanelRoot.goCharBirthPoint.transform.rotation);
        PanelRoot.GoPlayerShow.transform.parent = PanelRoot.goCharBirthPoint.transform.parent;
        PanelRoot.GoPlayerShow.transform.localScale = PanelRoot.goCharBirthPoint.transform.localScale;
        PanelRoot.GoPlayerShow.name = playerSkinData.ID;
        // update animation
        PanelRoot.PlayerAnimator = PanelRoot.GoPlayerShow.transform.Find("Fbx_Char").GetComponent<Animator>();
        // The animator controller depends on the main weapon as well as on the skin's gender.
        WeaponDataArchive weaponArchive = DataCenter.instance.GetMainWeaponArchive();
        string charAnimPath = QuerySkinAnimation(playerSkinData, weaponArchive);
        PanelRoot.PlayerAnimator.runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load(charAnimPath);
    }

    private void UpdateWeapon()
    {
        ClearWeaponShow();

        WeaponDataArchive weaponArchive = DataCenter.instance.GetMainWeaponArchive();

        // Must run after UpdateSkin, which builds the GoPlayerShow whose WeaponControlPlayer
        // provides the hand.
        WeaponControlPlayer weaponController = PanelRoot.GoPlayerShow.GetComponent<WeaponControlPlayer>();
        PanelRoot.WeaponHand = weaponController.weaponHand;
        WeaponStarData weaponStar = DataCenter.instance.GetWeaponStarData(weaponArchive.WeaponID, true);

        GameObject weaponObj = (GameObject)Resources.Load("Weapons/" + weaponStar.WeaponBaseData.Prefab);
        PanelRoot.GoWeaponShow = (GameObject)GameObject.Instantiate(weaponObj, PanelRoot.WeaponHand.position, PanelRoot.WeaponHand.rotation);
        PanelRoot.GoWeaponShow.transform.parent = PanelRoot.WeaponHand;
        PanelRoot.GoWeaponShow.transform.localScale = PanelRoot.goCharBirthPoint.transform.localScale;
        // Named after the weapon archive's SeqID, where the merc view uses the WeaponID.
        PanelRoot.GoWeaponShow.name = weaponArchive.SeqID;
    }

    private void EnterShowMode()
    {
        RolePlayer playerController = PanelRoot.GoPlayerShow.GetComponent<RolePlayer>();
        playerController.ShowMode();

        WeaponArmPlayer weaponPlayercontroller = PanelRoot.GoWeaponShow.GetComponent<WeaponArmPlayer>();
        weaponPlayercontroller.ShowMode();
    }

    private void UpdateEquips()
    {
        PanelRoot.EquipsPanel.SelectPlayer();
        PanelRoot.EquipsPanel.Refresh();
    }

    private void UpdatePanels()
    {
        // The player info and equipment panels show, and the merc panel hides.
        PanelRoot.infoPanelPlayer.SetActive(true);
        PanelRoot.infoPanelMerc.SetActive(false);
        PanelRoot.infoPanelEquips.SetActive(true);
    }
    #endregion
}
