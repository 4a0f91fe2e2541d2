/*
 * Runs one mercenary skill's state machine every frame from its MercSkillData. Passive skills fire
 * when a player-HP condition matches while the skill is both cooled down and not executing.
 * Ordinary skills then run an execute phase of EffectParam2 seconds, which ends by resetting the
 * effect, alongside a cooldown phase of CD seconds; both timers start at Fire and tick in the same
 * Update. Skills with a non-positive EffectParam2 or CD never enter cooldown: they stay applied
 * while the condition holds and are reset when it fails. Each state change is reported through
 * OnExecuteChanged and OnCoolDownChanged, and SkillData must be assigned before the first Update.
 */
using UnityEngine;

public class SkillMerc : MonoBehaviour {

    /// <summary>
    /// IsCoolDown true means the cooldown has finished and the skill is ready; IsExecuteDone true
    /// means no effect is currently running.
    /// </summary>
    public bool IsCoolDown { get; set; }
    public bool IsExecuteDone { get; set; }

    public MercSkillData SkillData{ get; set; }
    public int SkillFireCount{ get; set; }
    public float CoolDownElapse{ get; set; }
    public float ExecuteElapse{ get; set; }

    public delegate void ActionDelegate();
    public ActionDelegate OnExecuteChanged;
    public ActionDelegate OnCoolDownChanged;
    public SkillEffect skillEffect = new SkillEffect();

    void Awake()
    {
        skillEffect.ResetEffect();
    }

    void Start()
    {
    }

    void Update()
    {
        if (IsForeverSkill()) {
            CheckPassiveFireForever ();
        } else {
            CheckPassiveFire ();
            RunExecuteEslape ();
            RunCoolDownEslape ();
        }
    }

    public void EnterShow()
    {
        // Puts the skill into the ready state directly, without raising either change callback.
        IsCoolDown = true;
        IsExecuteDone = true;
    }

    //冷却时间剩余的百分比
    public float CoolDownLeftPercent()
    {
        // A ready skill reports 0. Example: CD 10 and CoolDownElapse 3 give 7 / 10 = 0.7.
        if (IsCoolDown) {
            return 0.0f;
        }
        float left = SkillData.CD - CoolDownElapse;
        if (left < 0.0f) {
            return 0.0f;
        }
        float percent = left / SkillData.CD;
        return percent;
    }

    //是否永久技能(不需要冷却的技能)
    private bool IsForeverSkill()
    {
        // Example: CD 0 or EffectParam2 0 makes the skill permanent, and it takes the
        // CheckPassiveFireForever path in Update.
        if (SkillData.EffectParam2 <= 0 || SkillData.CD <= 0) {
            return true;
        }
        return false;
    }

    //一直检查触发一直不用冷却的技能
    private void CheckPassiveFireForever()
    {
        if (SkillData.Type != MercSkillData.SkillAttackType.Passive) {
            return;
        }
        if (MatchCond()) {
            // FireForever clears IsExecuteDone, so the effect is applied once per stretch of
            // matching frames, not every frame.
            if (IsCoolDown && IsExecuteDone) {
                FireForever();
            }
        } else {
            // Runs on every frame the condition fails, resetting the effect and raising
            // OnExecuteChanged each time, which re-arms the next FireForever.
            ExecuteDone ();
        }
    }

    //一直触发技能，永不退出 for "原始征兆"
    private bool FireForever()
    {
        ChangeIsExecute (false);
        // Keeps IsCoolDown true, so a permanent skill never waits on a cooldown.
        ChangeIsCoolDown (true);
        SkillFireCount += 1;
        skillEffect.Apply (SkillData);
        return true;
    }

    //检查触发被动技能
    private void CheckPassiveFire()
    {
        if (SkillData.Type != MercSkillData.SkillAttackType.Passive) {
            return;
        }
        if (!IsCoolDown || !IsExecuteDone) {
            return;
        }

        if (MatchCond ()) {
            Fire ();
        }
    }

    //触发技能 返回技能开始执行
    public bool Fire()
    {
        // Fire does not check readiness itself; the passive path checks it before calling, and any
        // other caller must check it too.
        ChangeIsExecute (false);
        ChangeIsCoolDown (false);

        SkillFireCount += 1;
        skillEffect.Apply (SkillData);
        return true;
    }

    //配置项匹配检查
    private bool MatchCond()
    {
        if (SkillData.CondID == 0) {
            return true;
        }

        RolePlayer player = BattleUIController.instance.GetRolePlayer();
        // HP as a 0–100 percent. Example: hp 30 of hpTotal 120 gives 25, which matches CondID 1
        // with CondParam 50.
        float hppercent = player.RoleHp.hp * 100.0f / player.RoleHp.hpTotal;
        bool match = false;
        // CondID 1 matches below CondParam, 2 matches equal within 0.001, and 3 matches above; any
        // other nonzero id never matches.
        switch (SkillData.CondID) {
            case 1:
                if (hppercent < SkillData.CondParam) {
                    match = true;
                }
                break;
            case 2:
                if (Mathf.Abs(hppercent - SkillData.CondParam) < 0.001f) {
                    match = true;
                }
                break;
            case 3:
                if (hppercent > SkillData.CondParam) {
                    match = true;
                }
                break;
        }
        return match;
    }

    //执行剩余多久
    private void RunExecuteEslape()
    {
        if(IsExecuteDone){
            return;
        }
        ExecuteElapse += Time.deltaTime;
        // EffectParam2 is the execute duration in seconds; reaching it ends the effect while the
        // cooldown keeps counting on its own.
        if (ExecuteElapse >= SkillData.EffectParam2) {
            ExecuteDone ();
        }
    }

    //执行完成
    private void ExecuteDone()
    {
        ExecuteElapse = 0.0f;
        skillEffect.ResetEffect ();
        ChangeIsExecute (true);
    }

    //冷却剩余多久
    private void RunCoolDownEslape()
    {
        if(IsCoolDown){
            return;
        }
        CoolDownElapse += Time.deltaTime;
        // CoolDownElapse counts from the moment of Fire, so execute time is part of the cooldown,
        // not added to it.
        if (CoolDownElapse >= SkillData.CD) {
            CoolDownDone ();
        }
    }

    //冷却完成
    private void CoolDownDone()
    {
        CoolDownElapse = 0.0f;
        ChangeIsCoolDown (true);
    }

    //技能是否执行完成
    private void ChangeIsExecute(bool execute)
    {
        IsExecuteDone = execute;
        if (OnExecuteChanged != null) {
            OnExecuteChanged ();
        }
    }

    //设置技能冷却
    private void ChangeIsCoolDown(bool coolDown)
    {
        IsCoolDown = coolDown;
        if (OnCoolDownChanged != null) {
            OnCoolDownChanged ();
        }
    }
}
