/*
 * Plain holder tying a role to its damage info and navigation path.
 */
using UnityEngine;

public class RoleKillInfo {

	public NavPathBase RolePath { get; set; }

	public DamageInfo RoleDamage { get; set; }

	public RoleBase RoleInfo {get;set;}

}
