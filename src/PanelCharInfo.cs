/*
 * Runs the character info screen, where the player switches between the main character and
 * mercenary slots. Awake links three components on goCharInfoRoot back to this panel and the entry
 * controller, then subscribes to DataCenter character changes. Role button clicks go through
 * SelectItem, which turns away locked slots and empty mercenary slots with a confirm dialog and
 * otherwise hands the button to PlayerGroup or MercGroup as CurrentChar. Character data changes
 * refresh the current group and recompute the team's mercenary level-up flag.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 应用界面-角色信息
/// </summary>
public class PanelCharInfo : MonoBehaviour
{
    public GameObject backBtn;
    public GameObject goCharInfoRoot;  // 信息根节点

    public GameObject infoPanelPlayer;  // 显示角色LOGO的层
    public GameObject infoPanelMerc;    // 显示佣兵阴影LOGO的层
    public GameObject infoPanelEquips;  // 显示角色装备LOGO的层

    public GameObject goCharBirthPoint; // 角色出生点
    /// <summary>
    /// SelectPlayer treats the first entry as the main character, so this list must be non-empty
    /// with the player button first.
    /// </summary>
    public List<CharSelectItemBase> roleSelectBtns = new List<CharSelectItemBase>(); //角色选择按钮

    // 关联实例对象
    private EntryUIController entryController;

    public CharInfoPlayer PlayerGroup { get; set; }
    public CharInfoMerc MercGroup { get; set; }
    public CharInfoBase CurrentChar { get; set; }

    // 进入界面时的初始选中的佣兵编号
    public MercDataArchive.MercNoInTeam EnterSelectMerc { get; set; }

    // 装备界面相关
    public CharEquipsPanel EquipsPanel { get; set; }

    // 角色的总数量
    private int totalRole = 4;
    public int TotalRole { get { return totalRole; } }

    // ===== 动态变化实例 =====
    // 角色模型显示层
    public GameObject GoPlayerShow { get; set; }

    // 武器显示层
    public GameObject GoWeaponShow { get; set; }

    // 角色武器挂点
    public Transform WeaponHand { get; set; }

    // 角色动画组件
    public Animator PlayerAnimator { get; set; }

    void Awake()
    {
        // EntryUIController must be on the same GameObject, since the other panels are reached
        // through it.
        entryController = this.GetComponent<EntryUIController>();

        // All three group components sit on the same root and get the same two back-references, so
        // each can reach this panel and the entry controller.
        PlayerGroup = goCharInfoRoot.GetComponent<CharInfoPlayer>();
        PlayerGroup.EntryRoot = entryController;
        PlayerGroup.PanelRoot = this;

        MercGroup = goCharInfoRoot.GetComponent<CharInfoMerc>();
        MercGroup.EntryRoot = entryController;
        MercGroup.PanelRoot = this;

        EquipsPanel = goCharInfoRoot.GetComponent<CharEquipsPanel>();
        EquipsPanel.EntryRoot = entryController;
        EquipsPanel.PanelRoot = this;

        // Paired with the unsubscribe in OnDestroy so DataCenter stops calling this panel once it
        // is destroyed.
        DataCenter.instance.OnCharInfoChanged += OnCharInfoChanged;
    }

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(backBtn).onClick += OnBackBtnClick;

        for (int i = 0; i < roleSelectBtns.Count; i++)
        {
            UIEventListener.Get(roleSelectBtns[i].gameObject).onClick += OnRoleSelectBtnClick;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
        DataCenter.instance.OnCharInfoChanged -= OnCharInfoChanged;
    }

    // 进场逻辑
    public void EnterShow()
    {
        entryController.goPanelCharInfo.SetActive(true);

        // 刷新角色页面
        if (EnterSelectMerc == MercDataArchive.MercNoInTeam.None)
        {
            SelectPlayer();
        }
        else
        {
            SelectMerc(EnterSelectMerc);
            this.EnterSelectMerc = MercDataArchive.MercNoInTeam.None;
        }

        // 海报-队伍进入
        GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S5_Team_Enter, true);
    }

    // 选择主角
    public void SelectPlayer()
    {
        SelectItem(roleSelectBtns[0]);
    }

    //选择佣兵
    public void SelectMerc(MercDataArchive.MercNoInTeam mercNo)
    {
        // Selects the first mercenary button whose slot equals mercNo. If none matches, the
        // current selection stays as it was.
        for (int i = 0; i < roleSelectBtns.Count; i++)
        {
            CharSelectItemBase item = roleSelectBtns[i];
            if (item.IsMerc())
            {
                CharSelectItemMerc mItem = item as CharSelectItemMerc;
                if (mItem.EquipNoInTeam == mercNo)
                {
                    SelectItem(item);
                    break;
                }
            }
        }
    }

    // 执行选中操作
    private void SelectItem(CharSelectItemBase item)
    {
        Debug.Log("选择项目" + item.roleName.text);

        // item类型判断
        for (int i = 0; i < roleSelectBtns.Count; i++)
        {
            CharSelectItemBase itemArchive = roleSelectBtns[i];
            if (itemArchive == item)
            {
                // 角色是否解锁
                if (itemArchive.IsLocked)
                {
                    // The lock message depends on tutorial progress: before the mercenary tutorial
                    // starts it says mercenaries are locked, and afterwards it names the level the
                    // main character must reach.
                    if (!TutorialCenter.instance.IsMercTutorialStarted())
                    {
                        entryController.ShowConfirmDialog("佣兵尚未解锁！");
                    }
                    else
                    {
                        entryController.ShowConfirmDialog("主角到达" + item.UnlockLevel + "级解锁！");
                    }
                    return;
                }

                // 查找出要装备的佣兵数据是否存在
                if (itemArchive.IsMerc())
                {
                    CharSelectItemMerc itemMerc = itemArchive as CharSelectItemMerc;
                    if (!HasMercToSelect(itemMerc))
                    {
                        entryController.ShowConfirmDialog("仓库中未找到可上阵佣兵！");
                        return;
                    }
                }

                // 找到后退出遍历
                break;
            }
        }

        // If item is neither player nor mercenary, CurrentChar keeps its previous group, so the
        // null check below only fires when nothing has ever been selected.
        if (item.IsPlayer())
        {
            CurrentChar = PlayerGroup;
        }
        if (item.IsMerc())
        {
            CurrentChar = MercGroup;
        }
        if (CurrentChar == null)
        {
            Debug.Log("选中角色为空错误！");
            return;
        }

        // The button is stored on the group before its SelectItem runs, so the group knows which
        // slot to show.
        CurrentChar.RoleCategoryBtn = item;
        CurrentChar.SelectItem();
    }


    /// <summary>
    /// 检查可选佣兵数据
    /// </summary>
    /// <param name="merc"></param>
    /// <returns></returns>
    private bool HasMercToSelect(CharSelectItemMerc merc)
    {
        // A slot that already holds a mercenary is always selectable, even when no free mercenary
        // is left.
        if (merc.ItemData != null)
        {
            // 自身已经装备则可以选择
            return true;
        }

        // 从当前界面中查找出可选择佣兵数据数量
        List<MercDataArchive> list = QueryValidArchives(merc);
        if (list.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 查找出可选择佣兵数据列表
    /// </summary>
    /// <param name="equipedMerc"></param>
    /// <returns></returns>
    public List<MercDataArchive> QueryValidArchives(CharSelectItemMerc equipedMerc)
    {
        List<MercDataArchive> list = new List<MercDataArchive>();
        // Collects every unequipped mercenary archive plus the one equipped in this slot, compared
        // by reference. Example: if A is equipped here, B is equipped in another slot and C is
        // unequipped, the result is A and C in dictionary order.
        Dictionary<string, MercDataArchive> datas = DataCenter.instance.PlayerArchive.MercDatas;
        foreach (string key in datas.Keys)
        {
            MercDataArchive itemArchive = datas[key];
            // 装备过的剔除
            if (itemArchive.Equip)
            {
                if (equipedMerc.ItemData != itemArchive)
                {
                    continue;
                }
            }

            list.Add(itemArchive);
        }

        return list;
    }

    // ============================ 响应事件处理 =============================

    // 返回按钮的点击响应
    private void OnBackBtnClick(GameObject go)
    {
        // Resetting to the player before leaving means the screen opens on the main character next
        // time.
        SelectPlayer();
        // 返回到上一界面
        entryController.BackPrevPanel();
    }

    // 角色信息改变
    private void OnCharInfoChanged()
    {
        // Before the first selection there is no group to refresh, so the player is selected
        // instead.
        if (CurrentChar == null)
        {
            SelectPlayer();
        }
        else
        {
            CurrentChar.Refresh();
        }

        // 检查佣兵升级提示
        CheckMercUpTip();
    }

    /// <summary>
    /// 检查佣兵升级
    /// </summary>
    private void CheckMercUpTip()
    {
        // Slots 1, 2 and 3 are checked in that order, empty slots are skipped, and checking stops
        // at the first slot that can level up.
        bool levelup = false;

        MercDataArchive data = DataCenter.instance.GetMercArchive1();
        if (data != null)
        {
            levelup = PanelMercUp.IsMercLevelUpEnable(data);
        }

        if (!levelup)
        {
            data = DataCenter.instance.GetMercArchive2();
            if (data != null)
            {
                levelup = PanelMercUp.IsMercLevelUpEnable(data);
            }
        }

        if (!levelup)
        {
            data = DataCenter.instance.GetMercArchive3();
            if (data != null)
            {
                levelup = PanelMercUp.IsMercLevelUpEnable(data);
            }
        }

        // The flag is written and ChangeTeamNew is called even when the result is false, so an
        // earlier tip gets cleared.
        DataCenter.instance.TeamNewMercUpEnable = levelup;
        DataCenter.instance.ChangeTeamNew();
    }

    // 角色选项按钮点击响应
    private void OnRoleSelectBtnClick(GameObject go)
    {
        CharSelectItemBase btn = go.GetComponent<CharSelectItemBase>();
        SelectItem(btn);

        // 选择时触发语音
        if (btn.IsMerc())
        {
            // The voice event name is built from the mercenary ID. It fires whenever the slot
            // holds data, even if SelectItem just refused the selection with a dialog.
            CharSelectItemMerc mercBtn = btn as CharSelectItemMerc;
            if (mercBtn.ItemData != null)
            {
                DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("Event_" + mercBtn.ItemData.MercID + "Voice", transform.position);
            }
        }
    }

}
