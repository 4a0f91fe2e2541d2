// Stand-in for NGUI's controls (UIProgressBar, UISlider, UIToggle, UIInput, UIButtonColor, UIButton): values and change callbacks.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = value < 0f ? 0f : (value > 1f ? 1f : value);
            if (mValue == v) return;
            mValue = v;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIToggle : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value) return;
            mIsActive = value;
            EventDelegate.Execute(onChange);
        }
    }

    // A click flips the toggle before the object's other click handlers read it.
    private void Awake()
    {
        UIEventListener listener = UIEventListener.Get(gameObject);
        listener.onClick = OnClicked + listener.onClick;
    }

    private void OnClicked(GameObject go)
    {
        // Flips on every click, whereas in NGUI a toggle in a group keeps the other toggles of
        // that group off and may refuse to turn off its active toggle.
        if (enabled) value = !value;
    }
}

public class UIInput : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            if (value == null) value = "";
            if (mValue == value) return;
            mValue = value;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public State state { get; set; }
}

public class UIButton : UIButtonColor
{
}
