// Stand-in for NGUI's UIPanel and UIScrollView: clip values and scroll calls that change nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector2 clipOffset;
    // The clip region's size (NGUI's default clip region is 300 x 200).
    private Vector2 mClipSize = new Vector2(300f, 200f);

    public Vector2 GetViewSize()
    {
        return mClipSize;
    }
}

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition()
    {
    }

    public void UpdatePosition()
    {
    }
}
