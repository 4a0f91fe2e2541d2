using System;
using UnityEngine;

/// <summary>
/// Close-up shot that EnemyPoseCamera plays when an enemy reaches the point: where the camera
/// stands, what it looks at, its field of view and the longest time the shot lasts.
/// Unset transforms leave the camera where it is.
/// </summary>
[Serializable]
public class NavPoseCamera
{
    public Transform cameraPoint;
    public Transform lookAtPoint;
    public float fieldOfView = 40.0f;
    public float poseTime = 3.0f;
}
