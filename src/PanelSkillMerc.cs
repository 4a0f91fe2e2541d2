/*
 * Keeps a row of skill items in step with the deployed mercs and computes a damage multiplier from
 * the skills still running. Update compares the merc count with the last count shown; on a change,
 * Refresh adds item objects as needed and gives each item its merc's archive data, or null past
 * the end of the list. ApplySkillEffect maps both role types to skill sides and folds every
 * running skill into an attack effect and a hurt effect.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Merc skill bar: one BattleItemSkillMerc per deployed merc (tap to fire an active skill), and the
/// damage factor of the running skills. ApplySkillEffect gives attack% of the attacker's side times
/// hurt% of the target's side (1 = unchanged), as SkillEffect matches skill targets to sides.
/// </summary>
public class PanelSkillMerc : MonoBehaviour
{
    public List<BattleItemSkillMerc> skillItems = new List<BattleItemSkillMerc>();

    /// <summary>
    /// -1 never equals a list count, so the first Update always refreshes, even when there are zero
    /// mercs.
    /// </summary>
    private int shownMercs = -1;

    void Awake()
    {
        // Items stay hidden until they are given a merc.
        for (int i = 0; i < skillItems.Count; i++)
        {
            skillItems[i].gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Mercs are deployed by PathController.Start; the bar follows their number.
        List<RoleMerc> mercs = BattleUIController.instance.GetRoleMercs();
        if (mercs.Count != shownMercs)
        {
            Refresh(mercs);
        }
    }

    private void Refresh(List<RoleMerc> mercs)
    {
        shownMercs = mercs.Count;
        // Runs only when there are more mercs than items; for example, 2 items and 3 mercs add one
        // object named BattleItemSkillMerc2.
        for (int i = skillItems.Count; i < mercs.Count; i++)
        {
            GameObject goItem = new GameObject("BattleItemSkillMerc" + i);
            goItem.transform.parent = transform;
            skillItems.Add(goItem.AddComponent<BattleItemSkillMerc>());
        }
        for (int i = 0; i < skillItems.Count; i++)
        {
            BattleItemSkillMerc item = skillItems[i];
            // Read before reassigning, so the click handler is added only when the item goes from
            // no role to a role, not on every refresh.
            bool hadRole = item.RoleInSkill != null;
            item.RoleInSkill = i < mercs.Count ? mercs[i].ArchiveData : null;
            item.Refresh();
            if (item.RoleInSkill != null && !hadRole)
            {
                UIEventListener.Get(item.gameObject).onClick += OnSkillItemClick;
            }
        }
    }

    private void OnSkillItemClick(GameObject go)
    {
        go.GetComponent<BattleItemSkillMerc>().ManualClickFire();
    }

    public float ApplySkillEffect(RoundRoleType attackerType, RoundRoleType targetType)
    {
        SkillEffect attack = new SkillEffect();
        attack.ResetEffect();
        SkillEffect hurt = new SkillEffect();
        hurt.ResetEffect();
        MercSkillData.SkillTargetType attackerSide, targetSide;
        bool hasAttacker = SideOf(attackerType, out attackerSide);
        bool hasTarget = SideOf(targetType, out targetSide);
        for (int i = 0; i < skillItems.Count; i++)
        {
            SkillMerc skill = skillItems[i].BattleSkill;
            // Finished skills, and skills without data, add nothing.
            if (skill == null || skill.IsExecuteDone || skill.skillEffect.SkillData == null)
            {
                continue;
            }
            if (hasAttacker)
            {
                attack.Apply(attackerSide, skill.skillEffect);
            }
            if (hasTarget)
            {
                hurt.Apply(targetSide, skill.skillEffect);
            }
        }
        // If both percents are 100, the result is 1; attack 120 with hurt 150 gives 1.2 × 1.5 =
        // 1.8.
        return attack.AttkPercent / 100.0f * hurt.HurtPercent / 100.0f;
    }

    /// <summary>
    /// Returns false when the type is not the player, a merc or an enemy by RoleData.IsEnemy, and
    /// then that side gets no skill applied.
    /// </summary>
    private bool SideOf(RoundRoleType roleType, out MercSkillData.SkillTargetType side)
    {
        // This value is only what remains when false is returned.
        side = MercSkillData.SkillTargetType.All;
        if (roleType == RoundRoleType.Player)
        {
            side = MercSkillData.SkillTargetType.Player;
            return true;
        }
        if (roleType == RoundRoleType.Merc)
        {
            side = MercSkillData.SkillTargetType.Merc;
            return true;
        }
        if (RoleData.IsEnemy(roleType))
        {
            side = MercSkillData.SkillTargetType.Enemy;
            return true;
        }
        return false;
    }
}
