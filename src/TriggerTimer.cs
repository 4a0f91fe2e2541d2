/*
 * Counts frame time after RunTrigger and, once the elapsed total reaches triggerTime, stops itself
 * and calls OnTriggerDone once with the stored prefab and its own GameObject. The three RunTrigger
 * overloads chain: the prefab one stores the prefab, the duration one sets triggerTime, and the
 * bare one restarts the count from zero, so calling any of them mid-run restarts the wait.
 * StopTrigger cancels without a callback.
 */
using UnityEngine;

/// <summary>
///  时间触发器
/// </summary>
public class TriggerTimer : MonoBehaviour {
    public delegate void TriggerDelegate(GameObject goPrefab, GameObject go);
    // 默认定时10秒触发
    public float triggerTime = 10f;
    // 定时类的触发完成事件
    public TriggerDelegate OnTriggerDone = null;

    private float triggerTimed = 0;
    private bool triggerRunning = false;
    private GameObject triggerPrefab = null;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if (triggerRunning) {
            triggerTimed += Time.deltaTime;
            // With triggerTime at 0 or below, the callback fires on the first Update after
            // starting.
            if (triggerTimed >= triggerTime) {
                TriggerDone();
            }
        }
    }

    /// <summary>
    ///  停止倒计时触发器
    /// </summary>
    public void StopTrigger() {
        triggerRunning = false;
        triggerTimed = 0;
    }

    /// <summary>
    /// 倒计时触发器，触发预制件赋值会传递给触发的回调
    /// </summary>
    public void RunTrigger(GameObject prefab, float durTime) {
        triggerPrefab = prefab;
        RunTrigger(durTime);
    }

    /// <summary>
    /// 倒计时触发器
    /// 倒计时触发器参数=当前的触发时间
    /// </summary>
    public void RunTrigger(float durTime) {
        triggerTime = durTime;
        RunTrigger();
    }

    /// <summary>
    /// 倒计时触发器
    /// </summary>
    public void RunTrigger() {
        triggerRunning = true;
        triggerTimed = 0;
    }

    private void TriggerDone() {
        triggerRunning = false;
        triggerTimed = 0;
        if (OnTriggerDone != null) {
            OnTriggerDone(triggerPrefab, this.gameObject);
        }
    }
}
