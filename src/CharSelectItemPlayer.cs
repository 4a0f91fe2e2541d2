/*
 * Player slot button. Awake marks it equipped and unlocked, so the base Refresh shows the head
 * overlay; Refresh then sets the icon from the default skin.
 */
using UnityEngine;

public class CharSelectItemPlayer : CharSelectItemBase
{
    public override bool IsPlayer()
    {
        return true;
    }

    public override void Awake()
    {
        IsEquiped = true;
        IsLocked = false;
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
        PlayerSkinData playerSkinData = DataCenter.instance.GetDefaultPlayerSkinData();
        roleIcon.spriteName = playerSkinData.Sprite;
    }
}
