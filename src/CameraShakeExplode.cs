using UnityEngine;

/// <summary>
/// Explosion shake of the battle camera: the camera jumps between random offsets (position and
/// rotation within the given ranges) number times, each jump smaller by multiplier, moving at
/// speed units per second, then settles back. The offset is taken off again every frame, so the
/// battle camera's own placement is kept.
/// </summary>
public class CameraShakeExplode : MonoBehaviour
{
    private float minDistance, maxDistance, minRotate, maxRotate, speed, multiplier;
    private int shakesLeft;
    private float amplitude;
    private bool isShaking;

    private Vector3 targetOffset, targetRotate;
    private Vector3 appliedOffset, appliedRotate;

    public bool IsShaking
    {
        get { return isShaking; }
    }

    public void StartShakingRandom(float minDistance, float maxDistance, float minRotate, float maxRotate,
        float speed, float multiplier, int number)
    {
        this.minDistance = minDistance;
        this.maxDistance = maxDistance;
        this.minRotate = minRotate;
        this.maxRotate = maxRotate;
        this.speed = speed;
        this.multiplier = multiplier;
        shakesLeft = number;
        amplitude = 1.0f;
        isShaking = number > 0;
        NextTarget();
    }

    void LateUpdate()
    {
        Transform cam = ShakeTarget();
        if (cam == null || (!isShaking && appliedOffset == Vector3.zero && appliedRotate == Vector3.zero))
        {
            return;
        }
        // Undo last frame's offset first.
        cam.position -= appliedOffset;
        cam.rotation = cam.rotation * Quaternion.Inverse(Quaternion.Euler(appliedRotate));

        float step = speed * Time.deltaTime;
        appliedOffset = Vector3.MoveTowards(appliedOffset, targetOffset, step);
        appliedRotate = Vector3.MoveTowards(appliedRotate, targetRotate, step);
        if (appliedOffset == targetOffset && appliedRotate == targetRotate)
        {
            NextTarget();
        }

        cam.position += appliedOffset;
        cam.rotation = cam.rotation * Quaternion.Euler(appliedRotate);
    }

    private void NextTarget()
    {
        if (shakesLeft <= 0)
        {
            isShaking = false;
            targetOffset = Vector3.zero;
            targetRotate = Vector3.zero;
            return;
        }
        shakesLeft--;
        targetOffset = RandomVector(minDistance, maxDistance) * amplitude;
        targetRotate = RandomVector(minRotate, maxRotate) * amplitude;
        amplitude *= multiplier;
    }

    private Vector3 RandomVector(float min, float max)
    {
        return new Vector3(Random.Range(min, max), Random.Range(min, max), Random.Range(min, max));
    }

    private Transform ShakeTarget()
    {
        CameraManager manager = CameraManager.instance;
        if (manager != null && manager.battleCamera != null)
        {
            return manager.battleCamera.transform;
        }
        return Camera.main != null ? Camera.main.transform : null;
    }
}
