/*
 * Empty MonoBehaviour base that WeaponArmPlayer derives from.
 */
using UnityEngine;

public class WeaponArmBase : MonoBehaviour 
{

}
