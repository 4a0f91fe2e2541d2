/*
 * Shows the level of one equipment category for the role set on the equipment panel, and lights a
 * marker when EquipData.CheckEquipUp allows an upgrade. Refresh needs EntryRoot set and
 * EquipUpRole present; with no role it logs and leaves the label unchanged.
 */
using UnityEngine;

public class EquipUpCategoryBtn : MonoBehaviour
{
    public UILabel levelLabel;
    public GameObject goHasNew;

    public string equipCategoryID = "50001";
    public bool equipUpEnable = false;

    public EntryUIController EntryRoot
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

    public void Refresh()
    {
        EquipUpInfoBase equipUpPerson = EntryRoot.panelCharInfo.EquipsPanel.EquipUpRole;
        if (equipUpPerson == null)
        {
            Debug.Log("未设定装备升级信息错误！");
            return;
        }

        int levelDistance = 0;

        levelLabel.text = "Lv." + equipUpPerson.EquipLevel(equipCategoryID);
        equipUpEnable = EquipData.CheckEquipUp(equipCategoryID, equipUpPerson.EquipLevel(equipCategoryID), equipUpPerson.RoleLevel(), out levelDistance);
        goHasNew.SetActive(equipUpEnable);
    }
}
