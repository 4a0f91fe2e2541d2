/*
 * Shows one mercenary's skill slot in battle. Refresh hides the slot when no role is set;
 * otherwise it looks up the role and skill data, fills the icons, and attaches a SkillMerc to the
 * same object or reuses one already there. Each frame, Update redraws the cooldown fill and the
 * ready marker from that skill. The skill's cooldown and execute events are forwarded to listeners
 * through OnSkillChanged. Refresh must set BattleSkill before Update runs, because UpdateSkill
 * reads it without a null check.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class BattleItemSkillMerc : MonoBehaviour
{
    /// <summary>
    /// Called whenever the skill's cooldown or execute state changes; it may be null.
    /// </summary>
    public BattleItemSkillMerc.ActionDelegate OnSkillChanged;

    public UISprite mercIcon;
    public UIProgressBar hpProgress;
    public UISprite skillIcon;
    public UISprite skillCD;
    public GameObject readyToUse;

    public MercDataArchive RoleInSkill
    {
        get;
        set;
    }

    public SkillMerc BattleSkill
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
        //更新技能
        UpdateSkill();
    }

    public void Refresh()
    {
        if (RoleInSkill == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.gameObject.SetActive(true);
        MercData roleinfo = DataCenter.instance.GetMercData(RoleInSkill, true);
        MercSkillData skillInfo = DataCenter.instance.GetMercSkillData(roleinfo, true);
        mercIcon.spriteName = roleinfo.Icon;
        if (hpProgress != null)
            hpProgress.value = 1;
        skillIcon.spriteName = skillInfo.Icon;
        BattleSkill = CreateMercSkill(this.gameObject, skillInfo);
        BattleSkill.OnCoolDownChanged += OnCoolDownChanged;
        BattleSkill.OnExecuteChanged += OnExecuteChanged;
        UpdateSkill();
    }
    /// <summary>
    /// 技能图标刷新状态
    /// </summary>
    void UpdateSkill()
    {
        // The ready marker shows only when IsCoolDown is true and the skill is manually clickable,
        // while the fill always follows CoolDownLeftPercent.
        if (BattleSkill.IsCoolDown == true)
        {
            if (IsManualClickEnable() == true)
            {
                readyToUse.gameObject.SetActive(true);
            }
            else
            {
                readyToUse.gameObject.SetActive(false);
            }
        }
        else
        {
            readyToUse.gameObject.SetActive(false);
        }
        skillCD.fillAmount = BattleSkill.CoolDownLeftPercent();
    }

    bool IsManualClickEnable()
    {
        // Only Driving skills accept a manual click; every other type returns false.
        if (BattleSkill.SkillData.Type == MercSkillData.SkillAttackType.Driving)
        {
            return true;
        }
        return false;
    }

    SkillMerc CreateMercSkill(GameObject skillRoot, MercSkillData skillData)
    {
        // An existing SkillMerc is reused, and data is set before EnterShow.
        SkillMerc ret = skillRoot.GetComponent<SkillMerc>();
        if (ret == null)
        {
            ret = skillRoot.AddComponent<SkillMerc>();
           
        }
        ret.SkillData = skillData;
        ret.EnterShow();
        return ret;
    }

    public void ManualClickFire()
    {
        // A manual click needs a Driving skill, and Fire then also requires IsCoolDown to be true.
        if (IsManualClickEnable() == false)
        {
            return;
        }
        Fire();
    }

    void Fire()
    {
        if (BattleSkill.IsCoolDown == false)
        {
            return;
        }
        Debug.Log("释放技能" + BattleSkill.SkillData.ToString());
        BattleSkill.Fire();
    }

    void OnCoolDownChanged()
    {
        ChangeSkill();
    }

    void OnExecuteChanged()
    {
        ChangeSkill();
    }

    void ChangeSkill()
    {
        //埋点消息，表明UI需要刷新了
        if (OnSkillChanged != null)
        {
            OnSkillChanged();
        }
    }
    public delegate void ActionDelegate();
}
