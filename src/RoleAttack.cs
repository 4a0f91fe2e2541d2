/*
 * Drives one role's attack cycle from an update loop by reading the owner's Animator on layer 0
 * and raising callbacks for the caller. A round waits attackInterval seconds and may wait for the
 * attack-idle animation. It then counts shots within a looping attack animation: each shot raises
 * OnAttackAnimFire when it starts and OnAttackRealFire once the animation passes that shot's fire
 * point. After all attackTimes shots have played out, Reset clears the counters and the interval
 * wait starts over. CreateAttack must run before AttackUpdate, because every animator check goes
 * through RoleOwner.
 */
using UnityEngine;
using System;

[Serializable]
public class RoleAttack
{
    /// <summary>
    /// The callbacks take no arguments, and each is invoked only when it is non-null.
    /// </summary>
    public delegate void ActionDelegate();
    public ActionDelegate OnIdleWait;
    public ActionDelegate OnAttackIdleWait;
    public ActionDelegate OnAttackAnimFire;      // 动画刻度开火
    public ActionDelegate OnAttackRealFire;

    /// <summary>
    /// Supplies attackTimes, the number of shots per round, and attackInterval, the seconds waited
    /// before a round may start.
    /// </summary>
    public NavAttackInfo navAttackInfo = new NavAttackInfo();

    /// <summary>
    /// Seconds accumulated toward attackInterval; besides being displayed, AttackUpdate compares it
    /// to decide when a round may start.
    /// </summary>
    [Tooltip("只用于editor debug显示")]
    public float attackElapsed;

    /// <summary>
    /// Shots started in the current round; it is also the integer part of the normalized time that
    /// the animation must pass for the current shot to finish.
    /// </summary>
    [Tooltip("只用于editor debug显示")]
    public int attackedTimes;

    //------------------------------------------------------------------------
    public float AttackElapsed  // 只用于editor debug显示
    {
        get
        {
            return attackElapsed;
        }
        set
        {
            attackElapsed = value;
        }
    }

    //------------------------------------------------------------------------
    public int AttackedTimes
    {
        get
        {
            return attackedTimes;
        }
        set
        {
            attackedTimes = value;
        }
    }

    //------------------------------------------------------------------------
    public RoleBase RoleOwner { get; set; }

    //------------------------------------------------------------------------
    public int HashAttackIdle { get; set; }

    //------------------------------------------------------------------------
    public int HashAttack { get; set; }

    //------------------------------------------------------------------------
    [Tooltip("只用于editor debug显示")]
    public float realAttackOnPercent = 0.2f;

    //------------------------------------------------------------------------
    public float RealAttackOnPercent
    {
        get
        {
            return realAttackOnPercent;
        }
        set
        {
            realAttackOnPercent = value;
        }
    }

    //------------------------------------------------------------------------
    public bool IsWaitRealAttack { get; set; }

    //------------------------------------------------------------------------
    public void CreateAttack(RoleBase role, int hashAttackIdle, int hashAttack)
    {
        // Stores the owner whose RoleAnimator every check reads, along with the state hashes;
        // passing RoleBase.HashAnimUnset as hashAttackIdle skips the attack-idle wait.
        RoleOwner = role;
        HashAttackIdle = hashAttackIdle;
        HashAttack = hashAttack;
    }

    //------------------------------------------------------------------------
    public void Reset()
    {
        AttackElapsed = 0.0f;
        AttackedTimes = 0;
    }

    //------------------------------------------------------------------------
    public void AttackUpdate()
    {
        // no attack
        if (navAttackInfo.attackTimes <= 0)
        {
            // Zero or negative attackTimes disables attacking: nothing advances and no callback
            // fires.
            return;
        }

        // 开火间隙
        if (IsIdleWaiting())
        {
            // Time advances only during this wait, and OnIdleWait fires on every update until
            // AttackElapsed reaches attackInterval.
            IdleWaitContinue();
            TriggerOnIdleWait();
            return;
        }

        // 开火前摇
        if (IsAttackIdleAnimDone())
        {

            // 开始开火
        }
        else if (IsAttackNotStart())
        {
            // Before the first shot, OnAttackIdleWait is raised on each update until the
            // attack-idle animation passes normalized time 1; once shots have started, this wait
            // is skipped.
            TriggerOnAttackIdleWait();
            return;
        }

        // 开火伤害
        if (IsRealAttack())
        {
            if (IsLogOutput())
            {
                UnityEngine.Debug.Log("开始射击开火 次数=" + AttackedTimes + "/" + navAttackInfo.attackTimes + " 时间=" + AttackElapsed + "/" + navAttackInfo.attackInterval);
            }

            // Clearing the wait flag first means the real fire for this shot is raised only once.
            CostRealAttack();
            TriggerOnAttackRealFire();
        }
        else if (IsAttackRoundDone() && IsCurrentAttackAnimDone())
        {
            if (IsLogOutput())
            {
                UnityEngine.Debug.Log("射击回合完成 次数=" + AttackedTimes + "/" + navAttackInfo.attackTimes + " 时间=" + AttackElapsed + "/" + navAttackInfo.attackInterval);
            }

            // A round is done only when all shots are counted and the animation has passed
            // normalized time attackTimes; with 3 shots, for example, it resets once
            // normalizedTime exceeds 3 and returns to the interval wait.
            AttackWaitStart();
            TriggerOnIdleWait();
        }
        else if (IsAttackNotStart() || IsCurrentAttackAnimDone())
        {
            // Starts the next shot. With AttackedTimes 0 the first shot starts at once; otherwise
            // it waits until the animation passes a normalized time equal to the shots already
            // started, which is one full loop per shot.
            AttackFire();

            if (IsLogOutput())
            {
                UnityEngine.Debug.Log("开始射击动画 次数=" + AttackedTimes + "/" + navAttackInfo.attackTimes + " 时间=" + AttackElapsed + "/" + navAttackInfo.attackInterval);
            }

            // The flag lets IsRealAttack fire once this shot's animation reaches its fire point.
            WaitRealAttack();

            TriggerOnAttackAnimFire();
        }
    }

    //------------------------------------------------------------------------
    private bool IsLogOutput()
    {
        // Returns false, so every log branch guarded by this check is skipped.
        return false;
    }

    //------------------------------------------------------------------------
    private void PrintFireLog()
    {
        // Uses the same fire-point target as IsAttackToPercent and shows it next to the animator's
        // current normalized time.
        float targetPercent = AttackedTimes - 1 + RealAttackOnPercent;
        AnimatorStateInfo info = RoleOwner.RoleAnimator.GetCurrentAnimatorStateInfo(0);
        float currentPercent = info.normalizedTime;
        if (IsLogOutput())
        {
            UnityEngine.Debug.Log(RoleOwner.RoleAnimator.name + "等待真正射击=" + IsWaitRealAttack + " 目标动画进度=" + targetPercent + " 当前进度=" + currentPercent + " 攻击动画=" + info.shortNameHash + "/" + HashAttack + " " + IsAnimatorRunning(HashAttack));
        }
    }

    //------------------------------------------------------------------------
    // AttackUpdate函数的前置操作
    //------------------------------------------------------------------------
    // 非攻击了，攻击状态重置
    private bool IsIdleWaiting()
    {
        // Once AttackElapsed reaches attackInterval it stays there until Reset, so the interval
        // wait is skipped for the rest of the round.
        if (AttackElapsed < navAttackInfo.attackInterval)
        {
            return true;
        }

        return false;
    }

    //------------------------------------------------------------------------
    // 开火前摇播放完成
    private bool IsAttackIdleAnimDone()
    {
        // not config
        if(HashAttackIdle == RoleBase.HashAnimUnset)
        {
            // An unset hash counts as done, so roles without an attack-idle state go straight to
            // firing.
            return true;
        }

        // animator
        if (IsAnimatorToPercent(HashAttackIdle, 1.0f))
        {
            return true;
        }

        return false;
    }

    //------------------------------------------------------------------------
    private void IdleWaitContinue()
    {
        AttackElapsed += Time.deltaTime;
    }

    //------------------------------------------------------------------------
    // Attack过程
    //------------------------------------------------------------------------
    // 非开火过程
    private bool IsAttackRoundDone()
    {
        // The comparison uses >=, so the round also counts as done if attackTimes drops below the
        // number of shots already started.
        if (AttackedTimes >= navAttackInfo.attackTimes)
        {
            return true;
        }

        return false;
    }

    //------------------------------------------------------------------------
    private void AttackWaitStart()
    {
        // Zeroes both AttackElapsed and AttackedTimes, which restarts the interval wait on the
        // next update.
        Reset();
    }

    //------------------------------------------------------------------------
    // 开火过程
    private bool IsAttackNotStart()
    {
        if (AttackedTimes == 0)
        {
            return true;
        }

        return false;
    }

    //------------------------------------------------------------------------
    private bool IsCurrentAttackAnimDone()
    {
        // The integer part of normalized time counts completed loops, so passing AttackedTimes
        // means the loop for the current shot has finished.
        if(IsAnimatorToPercent(HashAttack, AttackedTimes))
        {
            return true;
        }

        return false;
    }

    //------------------------------------------------------------------------
    // 预计真正射击的时间没到
    private bool IsAttackToPercent()
    {
        // This is the fire point of the current shot inside the looping animation: shot n fires at
        // n - 1 + RealAttackOnPercent, so with the default 0.2 the shots fire at 0.2, 1.2 and 2.2.
        float toPercent = AttackedTimes - 1 + RealAttackOnPercent;
        if(toPercent <= 0.0f)
        {
            // This only logs; the animator check below still runs with the non-positive target.
            UnityEngine.Debug.Log("敌人真正射击所在动画位置错误！" + toPercent);
        }
        if (IsAnimatorToPercent(HashAttack, toPercent))
        {
            return true;
        }

        return false;
    }

    //------------------------------------------------------------------------
    private void AttackFire()
    {
        AttackedTimes++;
    }

    //------------------------------------------------------------------------
    private void WaitRealAttack()
    {
        IsWaitRealAttack = true;
    }

    //------------------------------------------------------------------------
    private void CostRealAttack()
    {
        IsWaitRealAttack = false;
    }

    //------------------------------------------------------------------------
    // 是开火瞬间还在动画状态中
    private bool IsRealAttack()
    {
        // Both checks are needed: the flag limits each shot to one real fire, and the percent
        // check sets its timing.
        if (IsWaitRealAttack && IsAttackToPercent())
        {
            return true;
        }

        return false;
    }

    //------------------------------------------------------------------------
    // Animator API
    //------------------------------------------------------------------------
    private bool IsAnimatorRunning(int nameHash)
    {
        AnimatorStateInfo info = RoleOwner.RoleAnimator.GetCurrentAnimatorStateInfo(0);
        // A state counts as running only when it is current on layer 0 and no transition is in
        // progress, so every check fails during blends.
        if (nameHash == info.shortNameHash && !RoleOwner.RoleAnimator.IsInTransition(0))
        {
            return true;
        }

        return false;
    }

    //------------------------------------------------------------------------
    private bool IsAnimatorToPercent(int nameHash, float percent)
    {
        AnimatorStateInfo info = RoleOwner.RoleAnimator.GetCurrentAnimatorStateInfo(0);
        // The comparison is strictly greater, so a target exactly equal to the current normalized
        // time is not yet reached.
        if (IsAnimatorRunning(nameHash) && info.normalizedTime > percent)
        {
            return true;
        }

        return false;
    }

    //------------------------------------------------------------------------
    private void TriggerOnIdleWait()
    {
        // Each Trigger helper skips the call when no handler is attached.
        if (OnIdleWait != null)
        {
            OnIdleWait();
        }
    }

    //------------------------------------------------------------------------
    private void TriggerOnAttackIdleWait()
    {
        if (OnAttackIdleWait != null)
        {
            OnAttackIdleWait();
        }
    }

    //------------------------------------------------------------------------
    private void TriggerOnAttackAnimFire()
    {
        if (OnAttackAnimFire != null)
        {
            OnAttackAnimFire();
        }
    }

    //------------------------------------------------------------------------
    private void TriggerOnAttackRealFire()
    {
        if (OnAttackRealFire != null)
        {
            OnAttackRealFire();
        }
    }
}
