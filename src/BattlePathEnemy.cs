using UnityEngine;

/// <summary>
/// Battle path of one enemy (or hostage). RoundController gives the role its first birth at
/// comeStageTime and respawns it killBackTime seconds after each death, up to maxBirthTimes births
/// (0 = no limit); a path in a batch with bronInBatch waits for the whole batch to die.
/// </summary>
public class BattlePathEnemy : NavPathBase
{
    [Tooltip("角色ID（bin_enemys）")]
    public string roleID = string.Empty;
    [Tooltip("战斗开始后首次出场时间（秒）")]
    public float comeStageTime = 0.0f;
    [Tooltip("被击杀后重生等待时间（秒）")]
    public float killBackTime = 3.0f;
    [Tooltip("最大出生次数，0为无限")]
    public int maxBirthTimes = 1;
    [Tooltip("是否整批次击杀后才重生")]
    public bool bronInBatch = false;

    [HideInInspector]
    public bool isFirstShow = true;
    [HideInInspector]
    public float lastKilledTime = 0.0f;
    [System.NonSerialized]
    public BattlePathBatch navBatch;

    public int BirthTimes { get; private set; }

    public void PreLoadObj()
    {
        PreLoadRole(roleID);
    }

    public bool IsMaxBirth()
    {
        return maxBirthTimes > 0 && BirthTimes >= maxBirthTimes;
    }

    public override void RoleBirth()
    {
        isFirstShow = false;
        lastKilledTime = 0.0f;
        BirthTimes++;
        base.RoleBirth();
    }

    public override void KillRole(DamageInfo damageInfo)
    {
        base.KillRole(damageInfo);
        lastKilledTime = 0.0f;
    }

    /// <summary>
    /// Back to the state before the first birth.
    /// </summary>
    public void ResetPath()
    {
        isFirstShow = true;
        lastKilledTime = 0.0f;
        BirthTimes = 0;
        KilledTimes = 0;
    }
}
