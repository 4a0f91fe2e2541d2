using System;
using UnityEngine;

/// <summary>
/// 子弹时间的一个镜头阶段
/// One camera step of the bullet time: it lasts until the bullet has flown flyDistance (or reached
/// its target); cameraOffset is the step's reference point in the bullet prefab, set at run time.
/// </summary>
[Serializable]
public class BulletTimeData
{
    [Tooltip("本阶段子弹飞行距离")]
    public float flyDistance = 5.0f;
    [Tooltip("本阶段时间缩放")]
    public float flyTimeScale = 0.2f;
    [Tooltip("本阶段镜头视野")]
    public float fovDefault = 60.0f;
    [Tooltip("视野变化平滑系数")]
    public float smoothCameraFOV = 5.0f;
    [Tooltip("镜头跟随平滑系数")]
    public float smoothCameraForward = 5.0f;
    [Tooltip("镜头位置固定不变")]
    public bool isCameraFixedPos = false;
    [Tooltip("镜头瞬间移动到参考点")]
    public bool isCameraInstPos = false;
    [Tooltip("镜头看向子弹")]
    public bool isCameraLookAt = true;

    [HideInInspector]
    public Transform cameraOffset;

    // 运行时数据
    public float FlyDistancePassed { get; set; }
    public bool IsFinished { get; set; }
}
