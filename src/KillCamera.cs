/*
 * Swings the main camera to a point behind and above destPoint, slows game time to killTimeScale,
 * and eases the camera toward that point each LateUpdate while it looks at destPoint. After
 * showTime real seconds it sets the time scale back to 1 and calls OnTimeOut. destPoint must be
 * set before StartEffect. StopEffect ends the shot without the callback.
 */
using UnityEngine;

/// <summary>
/// Kill camera: after the last kill the main camera swings to a third-person view of destPoint and
/// plays it in slow motion for showTime real seconds, then calls OnTimeOut (like BulletTimeCamera).
/// </summary>
public class KillCamera : MonoBehaviour
{
    [HideInInspector]
    public Vector3 destPoint = Vector3.zero;

    public float showTime = 2.0f;
    public float killTimeScale = 0.3f;
    public float distance = 4.0f;
    public float height = 1.5f;
    public float lookHeight = 1.0f;
    public float smoothCamera = 3.0f;

    public BulletTimeCamera.CameraTimeOutDelegate OnTimeOut = null;

    private Vector3 cameraDest;
    private float showedTime;
    private bool isPlaying;

    void Awake()
    {
        this.enabled = false;
    }

    void LateUpdate()
    {
        if (!isPlaying)
        {
            return;
        }
        Transform cam = CameraTransform();
        // Unscaled time keeps both the swing and the showTime countdown in real seconds while
        // timeScale is lowered.
        cam.position = Vector3.Lerp(cam.position, cameraDest, smoothCamera * Time.unscaledDeltaTime);
        cam.LookAt(destPoint + Vector3.up * lookHeight);

        showedTime += Time.unscaledDeltaTime;
        if (showedTime >= showTime)
        {
            TimeOut();
        }
    }

    public void StartEffect()
    {
        Debug.Log("显示击杀镜头！");
        Transform cam = CameraTransform();
        // This is the flat direction from the target to the camera, so the camera backs away on
        // the side it is already on. For example, a camera at (0,5,-10) with the target at the
        // origin gives back (0,0,-10), and with distance 4 and height 1.5 the camera goes to
        // (0,1.5,-4).
        Vector3 back = cam.position - destPoint;
        back.y = 0;
        if (back == Vector3.zero)
        {
            back = Vector3.back;
        }
        cameraDest = destPoint + back.normalized * distance + Vector3.up * height;
        showedTime = 0;
        isPlaying = true;
        Time.timeScale = killTimeScale;
        this.enabled = true;
    }

    public void StopEffect()
    {
        if (isPlaying)
        {
            isPlaying = false;
            Time.timeScale = 1f;
        }
        this.enabled = false;
    }

    private void TimeOut()
    {
        isPlaying = false;
        Time.timeScale = 1f;
        this.enabled = false;
        if (OnTimeOut != null)
        {
            OnTimeOut();
        }
    }

    private Transform CameraTransform()
    {
        return Camera.main != null ? Camera.main.transform : transform;
    }
}
