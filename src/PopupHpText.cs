/*
 * Animates a floating damage number. RunEffect writes the damage, colours it by hit type, and
 * places it at the hit point's position in the NGUI layer. It then throws the label left or right
 * with a 2D physics force. Update freezes the body once it is moving sideways and its upward speed
 * has fallen to velocityStillY or below. GameCamera and UICamera must be set before RunEffect is
 * called.
 */
using UnityEngine;

public class PopupHpText : MonoBehaviour {
    public UILabel damageLabel;
    [HideInInspector]
    public DamageInfo damageInfo;

    private Camera gameCamera;
    private Camera uiCamera;

    private Rigidbody2D rigidbodyText;
    public Color hitNormal = Color.white;
    public Color hitHead = Color.red;
    public Color hitCritical = Color.magenta;
    public Vector2 labelForce = new Vector2(4, 8);
    public float velocityStillY = 0.5f;

    private float durTime = 1.0f;

    public Camera GameCamera
    {
        get { return gameCamera; }
        set { gameCamera = value; }
    }

    public Camera UICamera
    {
        get { return uiCamera; }
        set { uiCamera = value; }
    }

    /// <summary>
    /// Read-only lifetime in seconds, fixed here at 1.0. Callers can use it to time when the label
    /// is removed.
    /// </summary>
    public float DurTime
    {
        get { return durTime; }
    }

    void Start()
    {

    }

    void Update()
    {
        Vector2 v = rigidbodyText.velocity;
        // rigidbodyText is assigned in RunEffect, so RunEffect must run before Update reads it.
        if (v.x != 0 && v.y <= velocityStillY)
        {
            rigidbodyText.isKinematic = true;
        }
    }

    public void RunEffect()
    {
        damageLabel.text = "-" + damageInfo.RealDamage;
        switch (damageInfo.DamageType)
        {
            case DamageTypes.DamageHead:
                damageLabel.color = hitHead;
                break;
            case DamageTypes.DamageCritical:
                damageLabel.color = hitCritical;
                break;

            case DamageTypes.DamageBody:
            case DamageTypes.DamageSkillAtk:
            default:
                damageLabel.color = hitNormal;
                break;
        }

        damageLabel.transform.position = gameCamera.ConvertWorldPosToNGUI(this.UICamera, damageInfo.HitPoint);

        // Velocity and spin are cleared before the force is added, so a reused label always starts
        // from rest.
        rigidbodyText = GetComponent<Rigidbody2D>();
        rigidbodyText.isKinematic = false;
        rigidbodyText.velocity = Vector3.zero;
        rigidbodyText.angularVelocity = 0;
        // With ints, Random.Range(0, 2) returns 0 or 1, giving an even chance of flying left or
        // right.
        if (Random.Range(0, 2) == 0)
        {
            rigidbodyText.AddForce(labelForce);
        }
        else
        {
            rigidbodyText.AddForce(new Vector2(-labelForce.x, labelForce.y));
        }



    }

}
