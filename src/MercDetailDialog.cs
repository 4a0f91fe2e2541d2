/*
 * A dialog that shows one mercenary's description and skill text, plus its power, HP, defence and
 * attack at level 1 and at the maximum mercenary level. The caller assigns configData and then
 * calls EnterShow, which activates the dialog before filling it; the back button only deactivates
 * it again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 佣兵详情对话框
/// </summary>
public class MercDetailDialog : MonoBehaviour
{
    public GameObject backBtn;

    public UISprite avatarSprite;
    public UILabel nameLabel;

    public UILabel mercDescLabel;
    public UILabel skillDescLabel;

    public UILabel basePowerLabel;
    public UILabel baseHpLabel;
    public UILabel baseDefLabel;
    public UILabel baseAttkLabel;

    public UILabel maxPowerLabel;
    public UILabel maxHpLabel;
    public UILabel maxDefLabel;
    public UILabel maxAttkLabel;

    public List<GameObject> goStars = new List<GameObject>();

    /// <summary>
    /// 只读配置
    /// </summary>
    public MercData configData;

    #region Event Function for Unity

    void Start()
    {
        UIEventListener.Get(backBtn).onClick += OnBackBtnClick;
    }

    #endregion

    #region Public Functions

    public void EnterShow()
    {
        gameObject.SetActive(true);
        this.Refresh();
    }

    private void Refresh()
    {
        WeaponQuality.UpdateStars(configData.InitialStar, goStars);

        avatarSprite.spriteName = configData.Icon;
        nameLabel.text = configData.Name;

        mercDescLabel.text = configData.MercDes;

        // The skill description comes from DataCenter's skill lookup for this mercenary rather
        // than from MercData itself.
        MercSkillData skillData = DataCenter.instance.GetMercSkillData(configData, true);
        skillDescLabel.text = skillData.SkillDes;

        // The same four stat formulas are evaluated twice: first at level 1, then at the level
        // returned by WeaponQuality.QueryMaxLevelMerc.
        int level = 1;
        basePowerLabel.text = "" + configData.P0Power(level);
        baseHpLabel.text = "" + configData.P1Hp(level);
        baseDefLabel.text = "" + configData.P3Def(level);
        baseAttkLabel.text = "" + configData.P2Attk(level);

        level = WeaponQuality.QueryMaxLevelMerc();
        maxPowerLabel.text = "" + configData.P0Power(level);
        maxHpLabel.text = "" + configData.P1Hp(level);
        maxDefLabel.text = "" + configData.P3Def(level);
        maxAttkLabel.text = "" + configData.P2Attk(level);
    }

    #endregion

    #region Ui Click

    void OnBackBtnClick(GameObject go)
    {
        gameObject.SetActive(false);
    }

    #endregion

}
