/*
 * Provides extension helpers used across UI and gameplay code: a loose emptiness test for strings,
 * reparenting with a local reset, projecting a world position into NGUI space, attaching a
 * TriggerTimer, and formatting seconds as a clock string.
 */
using UnityEngine;

public static class ExtensionHelper
{

    /// <summary>
    /// The text values "null" and "0" also count as empty, for example "0" gives true and "00"
    /// gives false.
    /// </summary>
    public static bool IsEmptyString(this string inStr)
    {
        if (string.IsNullOrEmpty(inStr) || inStr == "null" || inStr == "0")
            return true;
        return false;
    }

    public static void AddChildToTarget(this Transform target, Transform child, bool reset = true)
    {
        // Assigning parent keeps the world transform, so reset zeroes the local values to place
        // the child at the parent's origin with unit scale.
        child.parent = target;
        if (reset)
        {
			child.localScale = Vector3.one;
			child.localPosition = Vector3.zero;
            child.localEulerAngles = Vector3.zero;
        }
    }

    public static Vector3 ConvertWorldPosToNGUI(this Camera gameCamera, Camera uiCamera, Vector3 worldPos)
    {
        Vector3 screenPos = gameCamera.WorldToScreenPoint(worldPos);
        // Setting z to 0 places the result at the UI camera's own depth instead of the game
        // camera's depth.
        screenPos.z = 0;
        return uiCamera.ScreenToWorldPoint(screenPos);
    }

	public static TriggerTimer AddDeadTimer(this GameObject go, float deadTime)
    {
		return AddDeadTimer(null, go, deadTime);
    }

    /// <summary>
    /// An existing TriggerTimer is reused and one is added only if none exists; prefab, possibly
    /// null, is forwarded to RunTrigger.
    /// </summary>
    public static TriggerTimer AddDeadTimer(this GameObject prefab, GameObject go, float deadTime)
    {
        TriggerTimer delayDead = go.GetComponent<TriggerTimer>();
        if (delayDead == null)
        {
            go.AddComponent<TriggerTimer>();
            delayDead = go.GetComponent<TriggerTimer>();
        }
		delayDead.RunTrigger(prefab, deadTime);
        return delayDead;
    }

    public static TriggerTimer AddTimer(this GameObject go, float deadTime)
    {
        TriggerTimer timer = go.GetComponent<TriggerTimer>();
        if (timer == null)
        {
            go.AddComponent<TriggerTimer>();
            timer = go.GetComponent<TriggerTimer>();
        }
        // This only sets triggerTime and does not start the timer, unlike AddDeadTimer.
        timer.triggerTime = deadTime;
        return timer;
    }

    public static string FormatSecondsHMS(this int leftSec)
    {
        // For example, 3725 gives 1 hour, 125 % 60 = 2 minutes and 5 seconds, so "01:02:05"; 100
        // hours or more shows three hour digits.
        int hour = leftSec / 3600;
        int subHour = leftSec % 3600;
        int minute = subHour / 60;
        int subSec = leftSec % 60;
        return string.Format("{0:00}:{1:00}:{2:00}", hour, minute, subSec);
    }

	/// <summary>
	/// Formats the seconds MS. 不显示小时
	/// </summary>
	/// <returns>The seconds M.</returns>
	/// <param name="leftSec">Left sec.</param>
	public static string FormatSecondsMS(this int leftSec)
	{
		// Whole hours are dropped, so 3725 gives "02:05", the same as 125.
		int subHour = leftSec % 3600;
		int minute = subHour / 60;
		int subSec = leftSec % 60;
		return string.Format("{0:00}:{1:00}", minute, subSec);
	}
}
