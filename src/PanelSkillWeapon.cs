/*
 * PowerHit shows the given hit marker and starts a countdown. After powerHitDelay scaled seconds,
 * Update clears IsPlaying, calls MakeHit and hides the marker. MakeHit gathers the HpDamage of
 * each living enemy inside powerHitRadius around the marker and hands each one a single
 * DamageSkillAtk hit. Update also hides the equip tip tipShowTime seconds after ShowEquipToUseTip.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Weapon power shot: marks the hit point (on the aimed enemy, or the default point), and after
/// powerHitDelay hits every enemy within powerHitRadius for powerHitScale times the weapon's attack
/// (DamageSkillAtk). Also shows the "equip a power weapon" tip for weapons without power shots.
/// </summary>
public class PanelSkillWeapon : MonoBehaviour
{
    public GameObject GoHitPointAim;
    public GameObject GoHitPointDefault;
    public GameObject goEquipToUseTip;

    public float powerHitDelay = 0.5f;
    public float powerHitRadius = 3.0f;
    public float powerHitScale = 3.0f;
    public float tipShowTime = 2.0f;

    private WeaponArmPlayer hitWeapon;
    private GameObject goHit;
    private float hitTimed;
    private float tipTimed;

    public bool IsPlaying { get; private set; }

    void Start()
    {
        GoHitPointAim.SetActive(false);
        GoHitPointDefault.SetActive(false);
        goEquipToUseTip.SetActive(false);
    }

    void Update()
    {
        if (goEquipToUseTip.activeSelf)
        {
            tipTimed += Time.deltaTime;
            if (tipTimed >= tipShowTime)
            {
                goEquipToUseTip.SetActive(false);
            }
        }
        if (IsPlaying)
        {
            hitTimed += Time.deltaTime;
            if (hitTimed >= powerHitDelay)
            {
                IsPlaying = false;
                MakeHit();
                goHit.SetActive(false);
            }
        }
    }

    public void ShowEquipToUseTip()
    {
        tipTimed = 0;
        goEquipToUseTip.SetActive(true);
    }

    /// <summary>
    /// A second call before the delay ends replaces the weapon and marker and restarts the wait, so
    /// only one hit lands.
    /// </summary>
    public void PowerHit(WeaponArmPlayer weapon, GameObject hitPoint)
    {
        hitWeapon = weapon;
        goHit = hitPoint;
        hitTimed = 0;
        IsPlaying = true;
        goHit.SetActive(true);
    }

    private void MakeHit()
    {
        Vector3 center = goHit.transform.position;
        // The scaled attack is floored: an EquipP1Attack of 25 with a powerHitScale of 3 gives 75.
        int attack = Mathf.FloorToInt(hitWeapon.WeaponData.EquipP1Attack * powerHitScale);
        List<HpDamage> hurts = new List<HpDamage>();
        foreach (Collider col in Physics.OverlapSphere(center, powerHitRadius))
        {
            // A head collider sits on a child of the role, so its HpDamage is looked up in the
            // parents; any other collider must carry HpDamage itself.
            HpDamage hd = col.gameObject.CompareTag("RoleHead") ? col.gameObject.GetComponentInParent<HpDamage>() : col.gameObject.GetComponent<HpDamage>();
            // The hurts list makes a role with several colliders inside the sphere take only one
            // hit.
            if (hd == null || hd.IsDeath || hurts.Contains(hd))
            {
                continue;
            }
            RoleBase role = hd.gameObject.GetComponent<RoleBase>();
            // Roles without skin data, or whose type RoleData.IsEnemy does not accept, are
            // skipped.
            if (role == null || role.SkinData == null || !RoleData.IsEnemy(role.SkinData.RoleType))
            {
                continue;
            }
            hurts.Add(hd);
            DamageInfo damageInfo = new DamageInfo();
            damageInfo.Weapon = hitWeapon;
            damageInfo.TotalAttack = attack;
            damageInfo.DamageType = DamageTypes.DamageSkillAtk;
            damageInfo.GoVictim = hd.gameObject;
            damageInfo.HitPoint = hd.transform.position;
            damageInfo.HitDirection = Vector3.up;
            hd.TakeDamage(damageInfo);
        }
        Debug.Log("武器技能命中 " + hurts.Count + " 个敌人");
    }
}
