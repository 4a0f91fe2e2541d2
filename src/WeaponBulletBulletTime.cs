/*
 * Flies a warhead child straight toward DestPoint at bulletFlySpeed units per second once Shot is
 * called. When it comes within 0.01 units, Death raises OnDead, stops flight and hides the warhead
 * until the next Shot.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponBulletBulletTime : WeaponBulletBase 
{
    public delegate void DeadDelegate();
    public DeadDelegate OnDead;
    public Vector3 DestPoint { get; set; }

    [Tooltip("子弹弹头")]
    public GameObject BulletWarhead;
    public float bulletFlySpeed = 100;

    public List<GameObject> goCameras = new List<GameObject> ();

    private bool isShoted;
    
    private void Start()
    {
    }

    private void Update ()
    {
        if (!isShoted) {
            return;
        }
        BulletFly ();
    }
    private void BulletFly()
    {
        // MoveTowards never overshoots, so the warhead lands exactly on DestPoint and dies on the
        // following frame.
        if (Vector3.Distance (BulletWarhead.transform.position, DestPoint) <= 0.01f) {
            Death ();
            return;
        }
        BulletWarhead.transform.position = Vector3.MoveTowards (BulletWarhead.transform.position, DestPoint, Time.deltaTime * bulletFlySpeed);
    }

    public void Death()
    {
        if (OnDead != null) {
            OnDead ();
        }
        isShoted = false;
        BulletWarhead.SetActive (false);
    }

    public void Shot()
    {
        BulletWarhead.SetActive (true);
        isShoted = true;

        // DestPoint must be set before Shot so the warhead faces its target.
        BulletWarhead.transform.LookAt (DestPoint);
    }
}
