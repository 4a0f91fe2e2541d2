/*
 * Lists the player's weapons that a mercenary can take and equips the chosen one. A weapon is
 * listed only if it matches the mercenary's weapon type, is not hidden, is not equipped and passes
 * IsTakeWeapon. Rows are sorted by power, then power at the weapon's level, then star.
 * MercItemData must be set before EnterShow. Equipping unequips the merc's current weapon, equips
 * the new one, updates the archive, notifies listeners and hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class MercWeaponSelectPanel : MonoBehaviour
{
    public delegate void WeaponChangeDelegate();
    public WeaponChangeDelegate OnWeaponChanged;
    public GameObject goItemGroup;
    public GameObject goItemTemp;
    public GameObject goGridContent;
    /// <summary>
    /// Created in Awake; LoadDatas returns early while it is null.
    /// </summary>
    ReuseGrid reuseGrid;
    public MercDataArchive MercItemData { get; set; }

    void Awake()
    {
        reuseGrid = new ReuseGrid();
        reuseGrid.OnGridCustomSort = OnGridCustomSort;
        reuseGrid.OnItemDataSave = OnItemDataSave;
        reuseGrid.OnItemRefresh = OnItemRefresh;
        reuseGrid.GridRoot = goItemGroup;
        reuseGrid.ItemTemplate = goItemTemp;
    }

    // Use this for initialization
    void Start()
    {
    }

    public void EnterShow()
    {
        gameObject.SetActive(true);
        LoadDatas();
    }

    /// <summary>
    /// Resets the scroll view only when the content has moved away from startPoint.
    /// </summary>
    void ResetScrollPosition(Vector3 startPoint, GameObject goContent)
    {
        if (startPoint != goContent.transform.position)
        {
            UIScrollView scrollView = goContent.GetComponent<UIScrollView>();
            scrollView.ResetPosition();//需要下一帧才会生效，这里采用等待生效行不通
        }
    }

    public void LoadDatas()
    {
        if (reuseGrid == null)
        {
            return;
        }
        reuseGrid.StartGrid();
        // The mercenary's data supplies the weapon type used as the filter below.
        MercData mercData = DataCenter.instance.GetMercData(MercItemData, true);
        Dictionary<string, WeaponDataArchive> datas = DataCenter.instance.PlayerArchive.WeaponDatas;
        // Each WeaponDatas key that passes the filters becomes a grid key, which OnItemDataSave
        // uses to fetch the same archive.
        foreach (string key in datas.Keys)
        {
            WeaponDataArchive data = datas[key];
            WeaponStarData weaponData = DataCenter.instance.GetWeaponStarData(data.WeaponID, true);
            if (weaponData.WeaponBaseData.WeaponType != mercData.WeaponType)
            {
                //对应武器类型才显示
            }
            else
            {
                if (data.IsHdieWeapon)
                {
                    // 隐藏武器
                    continue;
                }
                if (data.Equip)
                {
                    // 已经装备的我方武器
                    continue;
                }
                if (weaponData.WeaponBaseData.IsTakeWeapon() == false)
                {
                    continue;
                }
                reuseGrid.UpdateItem(key);
            }
            
        }
        reuseGrid.EndGrid();
    }

    void OnItemDataSave(GameObject goGridItem, string itemKey)
    {
        WeaponGridItem item = goGridItem.GetComponent<WeaponGridItem>();
        WeaponDataArchive dataArchive = DataCenter.instance.PlayerArchive.WeaponDatas[itemKey];
        item.dataArchive = dataArchive;
        item.OnEquipBtnClick = OnEquipBtnClick;
        goGridItem.name = dataArchive.WeaponID;
    }

    void OnItemRefresh(GameObject goGridItem)
    {
        WeaponGridItem item = goGridItem.GetComponent<WeaponGridItem>();
        item.RefreshInMercWeaponSelecter();
    }

    /// <summary>
    /// Descending order, where -1 puts A first. Ties on base P0Power fall to P0PowerOnLevel at each
    /// weapon's level, then to Star. With equal base power 100, level powers 130 and 110 put the
    /// 130 weapon first.
    /// </summary>
    public static int OnGridCustomSort(Transform transformA, Transform transformB)
    {
        WeaponGridItem weapon_a = transformA.gameObject.GetComponent<WeaponGridItem>();
        WeaponGridItem weapon_b = transformB.gameObject.GetComponent<WeaponGridItem>();

        WeaponStarData weaponStarData_a = DataCenter.instance.GetWeaponStarData(weapon_a.dataArchive.WeaponID, true);
        WeaponStarData weaponStarData_b = DataCenter.instance.GetWeaponStarData(weapon_b.dataArchive.WeaponID, true);
        // 战力
        float dataOne = weaponStarData_a.WeaponBaseData.P0Power;
        float dataTwo = weaponStarData_b.WeaponBaseData.P0Power;
        if (dataOne > dataTwo)
        {
            return -1;
        }
        else if (dataOne < dataTwo)
        {
            return 1;
        }
        // 战力相同时，等级高的靠前
        dataOne = weaponStarData_a.WeaponBaseData.P0PowerOnLevel(weapon_a.dataArchive.Level);
        dataTwo = weaponStarData_b.WeaponBaseData.P0PowerOnLevel(weapon_b.dataArchive.Level);
        if (dataOne > dataTwo)
        {
            return -1;
        }
        else if (dataOne < dataTwo)
        {
            return 1;
        }
        // 战力 + 等级相同时，按星级靠前
        int levelOne = weaponStarData_a.Star;
        int levelTwo = weaponStarData_b.Star;
        if (levelOne > levelTwo)
        {
            return -1;
        }
        else if (levelOne < levelTwo)
        {
            return 1;
        }
        return 0;
    }

    // 装备武器
    void OnEquipBtnClick(GameObject goGridItem)
    {
        UnityEngine.Debug.Log("佣兵使用武器！");

        WeaponGridItem weaponItem = goGridItem.GetComponent<WeaponGridItem>();
        // The previous weapon is unequipped first, found through the merc's WeaponSeqID.
        if (MercItemData.WeaponEquip)
        {
            // 脱下之前的武器
            WeaponDataArchive oldWeaponData = DataCenter.instance.PlayerArchive.GetWeaponArchive(MercItemData.WeaponSeqID);
            oldWeaponData.EquipDown();
        }
        // 给予人物武器
        weaponItem.dataArchive.EquipUp(WeaponDataArchive.WeaponNoInTeam.OnMerc);
        // Both sides record the link: the weapon is marked as on a merc, and the merc stores the
        // weapon's SeqID.
        MercItemData.EquipUpWeapon(weaponItem.dataArchive.SeqID);
        DataCenter.instance.PlayerArchive.UpdateMercWeaponEquip();
        if (OnWeaponChanged != null)
        {
            OnWeaponChanged();
        }
        // Warehouse listeners are told a weapon moved before the panel closes.
        DataCenter.instance.ChangeWareHouse(WareHouseChanges.WeaponAddRemove);
        gameObject.SetActive(false);
    }
}
