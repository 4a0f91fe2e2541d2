/*
 * Keeps a UI element over a target in the 3D scene each frame. It projects the target's position
 * through the game camera to screen space, then back out through the UI camera.
 */
using UnityEngine;

/// <summary>
/// 跟随战斗目标显示的界面元素
/// </summary>
public class FollowItemInUI : MonoBehaviour {

    private Transform followTarget;
    public Transform FollowTarget
    {
        get { return followTarget; }
        set { followTarget = value; }
    }

    private Camera gameCamera;
    public Camera GameCamera
    {
        get { return gameCamera; }
        set { gameCamera = value; }
    }

    private Camera uiCamera;
    public Camera UICamera
    {
        get { return uiCamera; }
        set { uiCamera = value; }
    }

    private void Start()
    {
        if (followTarget == null)
        {
            return;
        }
    }

	void Update () {

        // All three references are set from outside, and until they are, the element stays where
        // it is.
        if (followTarget == null || gameCamera == null || uiCamera == null)
        {
            return;
        }
        transform.position = convertWorldPosToNGUI(followTarget.position);

       
	}
    private Vector3 convertWorldPosToNGUI(Vector3 worldPos)
    {
        Vector3 screenPos = gameCamera.WorldToScreenPoint(worldPos);
        // The z value is the distance from the UI camera in ScreenToWorldPoint, so it is zeroed to
        // keep the game camera's depth out of the UI position.
        screenPos.z = 0f;

        return uiCamera.ScreenToWorldPoint(screenPos);
    }

}
