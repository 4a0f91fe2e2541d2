/*
 * Navigation component for hostage roles that adds no behavior of its own; its Start and Update
 * methods are empty.
 */
using UnityEngine;

public class RoleNavHostage : RoleNavBase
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
