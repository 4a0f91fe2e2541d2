// Stand-in for NGUI's UIEventListener: per-object input callbacks, fired by the host.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    // Delegates are not serialized by Unity, so a clone starts with none.
    [System.NonSerialized] public VoidDelegate onClick;
    [System.NonSerialized] public VoidDelegate onDragStart;
    [System.NonSerialized] public VoidDelegate onDragEnd;
    [System.NonSerialized] public BoolDelegate onPress;
    [System.NonSerialized] public VectorDelegate onDrag;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}
