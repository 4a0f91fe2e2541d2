/*
 * Navigation component for enemy roles that adds no behavior of its own; its Start and Update
 * methods are empty.
 */
using UnityEngine;

public class RoleNavEnemy : RoleNavBase
{
    //------------------------------------------------------------------------
    // Calling by Unity Engine
    //------------------------------------------------------------------------
    private void Start()
    {
    }

    private void Update()
    {
    }
}
