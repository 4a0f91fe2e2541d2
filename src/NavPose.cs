using System;

/// <summary>
/// Pose settings of a path or point: how an enemy moves, idles and attacks there, and on which
/// screen side the player stands.
/// </summary>
[Serializable]
public class NavPose
{
    public RolePoseMove rolePoseMove = RolePoseMove.Run;
    public RolePoseIdle rolePoseIdle = RolePoseIdle.Stand;
    public RolePoseAttack rolePoseAttack = RolePoseAttack.Stand;
    public RolePoseSide rolePoseSide = RolePoseSide.Left;
}
