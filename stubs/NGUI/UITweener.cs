// Stand-in for NGUI's UITweener and TweenScale: a tween played forward over unscaled time.
using UnityEngine;

public class UITweener : MonoBehaviour
{
    public float duration = 1f;
    private float mFactor;
    private bool mPlaying;

    public void PlayForward()
    {
        mPlaying = true;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        mFactor = 0f;
        OnUpdate(0f);
    }

    protected virtual void OnUpdate(float factor)
    {
    }

    internal override void EngineUpdate(float deltaTime)
    {
        if (!mPlaying) return;
        // Runs once, linearly, on unscaled time; NGUI's UITweener also offers a delay, an
        // animation curve, Loop and PingPong styles and onFinished callbacks.
        mFactor = duration > 0f ? mFactor + Time.unscaledDeltaTime / duration : 1f;
        if (mFactor >= 1f)
        {
            mFactor = 1f;
            mPlaying = false;
        }
        OnUpdate(mFactor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}
