using System;

/// <summary>
/// NavMeshAgent settings of a role, path or point; RoleNavBase.SetNavDest copies them into the agent.
/// </summary>
[Serializable]
public class NavSpeed
{
    public float speed = 3.5f;
    public float angularSpeed = 120.0f;
    public float acceleration = 8.0f;
    public float stoppingDistance = 0.0f;
}
