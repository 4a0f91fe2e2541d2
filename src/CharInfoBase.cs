/*
 * Base for the character-info views. It holds the references a subclass needs: the entry
 * controller, the info panel and the selected role button. It also refreshes the role-select
 * buttons and removes the shown model. Refresh updates button 0 from its own state and buttons 1
 * to 3 from the merc slot archives, unlock levels and tutorial state. Subclasses call base.Refresh
 * first, so button state such as ItemData is current before they build their views.
 */
using UnityEngine;

public class CharInfoBase : MonoBehaviour
{
    public EntryUIController EntryRoot
    {
        get;
        set;
    }

    public PanelCharInfo PanelRoot
    {
        get;
        set;
    }

    public CharSelectItemBase RoleCategoryBtn
    {
        get;
        set;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual void SelectItem()
    {
    }

    public virtual void Refresh()
    {
        UpdatePlayerBtnInfo();
        UpdateMercBtnInfo();
    }

    /// <summary>
    /// 清除当前显示的角色对象
    /// </summary>
    public void ClearPlayerShow()
    {
        // Only the weapon reference is dropped here, not the weapon object, so a ClearWeaponShow
        // that follows in the same refresh finds null and destroys nothing.
        PanelRoot.GoWeaponShow = null;
        GameObject.Destroy(PanelRoot.GoPlayerShow);
        PanelRoot.GoPlayerShow = null;
    }

    /// <summary>
    /// 清除当前显示的武器对象
    /// </summary>
    public void ClearWeaponShow()
    {
        GameObject.Destroy(PanelRoot.GoWeaponShow);
        PanelRoot.GoWeaponShow = null;
    }

    // =======================隐藏的方法========================================
    private void UpdatePlayerBtnInfo()
    {
        CharSelectItemBase roleSelectBtn = PanelRoot.roleSelectBtns[0];
        roleSelectBtn.Refresh();
    }

    private void UpdateMercBtnInfo()
    {
        // Stops before indexing slots 1 to 3 when the list holds fewer buttons than
        // PanelRoot.TotalRole, leaving the merc buttons as they were.
        if(PanelRoot.roleSelectBtns.Count < PanelRoot.TotalRole)
        {
            Debug.Log("角色数量设定错误！" + PanelRoot.roleSelectBtns.Count + "/" + PanelRoot.TotalRole);
            return;
        }

        // Slot 0 is the player button; slots 1 to 3 are taken as merc buttons, each paired below
        // with its unlock level, archive and team position.
        CharSelectItemMerc mercBtn1 = PanelRoot.roleSelectBtns[1] as CharSelectItemMerc;
        CharSelectItemMerc mercBtn2 = PanelRoot.roleSelectBtns[2] as CharSelectItemMerc;
        CharSelectItemMerc mercBtn3 = PanelRoot.roleSelectBtns[3] as CharSelectItemMerc;

        UpdateSelectItemBtn(mercBtn1, DataCenter.mercUnlock1, DataCenter.instance.GetMercArchive1(), MercDataArchive.MercNoInTeam.No1);
        UpdateSelectItemBtn(mercBtn2, DataCenter.mercUnlock2, DataCenter.instance.GetMercArchive2(), MercDataArchive.MercNoInTeam.No2);
        UpdateSelectItemBtn(mercBtn3, DataCenter.mercUnlock3, DataCenter.instance.GetMercArchive3(), MercDataArchive.MercNoInTeam.No3);
    }

    private void UpdateSelectItemBtn(CharSelectItemMerc selectItem, int unlockLevel, MercDataArchive itemData, MercDataArchive.MercNoInTeam equipNoInTeam)
    {
        // Lock and equip flags are set before Refresh because the button's Refresh reads them to
        // choose which overlay to show.
        UpdateMercLockInfo(selectItem, unlockLevel);
        UpdateMercEquipInfo(selectItem, itemData);
        selectItem.EquipNoInTeam = equipNoInTeam;

        selectItem.Refresh();
    }

    //佣兵解锁信息
    private void UpdateMercLockInfo(CharSelectItemBase item, int unlockLevel)
    {
        int playerLevel = DataCenter.instance.PlayerArchive.RoleData.RoleLevel;
        // A slot opens only when the player level reaches unlockLevel and the merc tutorial has
        // started. For example, unlock 10 at level 12 stays locked until the tutorial starts, and
        // level 9 is locked either way.
        if (playerLevel >= unlockLevel)
        {
            if (!TutorialCenter.instance.IsMercTutorialStarted())
            {
                item.IsLocked = true;
            }
            else
            {
                item.IsLocked = false;
            }
        }
        else
        {
            item.IsLocked = true;
        }

        item.UnlockLevel = unlockLevel;
    }

    //佣兵装备信息
    private void UpdateMercEquipInfo(CharSelectItemMerc item, MercDataArchive itemData)
    {
        item.ItemData = itemData;

        // A null archive marks an empty slot, which the button then shows with its add marker if
        // it is unlocked.
        if (itemData == null)
        {
            item.IsEquiped = false;
        }
        else
        {
            item.IsEquiped = true;
        }
    }
}
