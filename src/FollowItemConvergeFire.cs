/*
 * Shows the converge-fire effect on a UI element that follows a battle target. StartConvergeFire
 * turns on the effect object, replays its scale tween from the start and sets a timer that calls
 * StopConvergeFire after holdTimeConvergeFire seconds.
 */
using UnityEngine;

public class FollowItemConvergeFire : FollowItemInUI
{
    public GameObject goConvergeFire;

    public bool IsConvergeFire { get; set; }
    /// <summary>
    /// Seconds the effect stays visible before the timer hides it.
    /// </summary>
    private float holdTimeConvergeFire = 2f;

    public void StartConvergeFire()
    {
        // A call made while the effect is already running first resets it, so the tween starts
        // again from its from scale instead of carrying on.
        if (IsConvergeFire)
        {
            StopConvergeFire();
        }

        IsConvergeFire = true;

        goConvergeFire.SetActive(true);
        TweenScale tweenScale = goConvergeFire.GetComponent<TweenScale>();
        if (tweenScale != null)
        {
            goConvergeFire.transform.localScale = tweenScale.from;
            tweenScale.PlayForward();
        }

        TriggerTimer tt = goConvergeFire.AddTimer(holdTimeConvergeFire);
        tt.OnTriggerDone = OnConvergeFireDone;
        tt.RunTrigger();
    }

    public void StopConvergeFire()
    {
        goConvergeFire.SetActive(false);
        TweenScale tweenScale = goConvergeFire.GetComponent<TweenScale>();
        if (tweenScale != null)
        {
            tweenScale.ResetToBeginning();
            goConvergeFire.transform.localScale = tweenScale.from;
        }
        IsConvergeFire = false;
    }

    public void OnConvergeFireDone(GameObject goPrefab, GameObject go)
    {
        StopConvergeFire();
    }

}
