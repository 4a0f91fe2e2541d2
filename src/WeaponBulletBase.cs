/*
 * Empty MonoBehaviour base that bullet components such as WeaponBulletBulletTime extend.
 */
using UnityEngine;

public class WeaponBulletBase : MonoBehaviour 
{
}
