/*
 * Merc slot button that also carries the slot's archive and team position. Refresh sets the icon
 * only when ItemData is present. Its marker lights only when an archive exists and PanelMercUp
 * allows a level-up, so an empty slot always clears it.
 */
using UnityEngine;

public class CharSelectItemMerc : CharSelectItemBase
{
    public override bool IsMerc()
    {
        return true;
    }

    public MercDataArchive.MercNoInTeam EquipNoInTeam
    {
        get;
        set;
    }

    public MercDataArchive ItemData
    {
        get;
        set;
    }

    public override void Awake()
    {
        
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Refresh()
    {
        base.Refresh();
        bool levelExpEnable = false;

        if(ItemData!=null)
        {
            MercData mercData = DataCenter.instance.GetMercData(ItemData, true);
            roleIcon.spriteName = mercData.Icon;

            if(PanelMercUp.IsMercLevelUpEnable(ItemData))
            {
                levelExpEnable = true;
            }
        }

        NotifyNewFlag headFlag = GetComponent<NotifyNewFlag>();
        headFlag.Refresh(levelExpEnable);
    }
}
