/*
 * Shared base for scene roles. It holds the HpDamage reference, skin data, navigation component
 * and Animator that subclasses and RoleAttack read, plus virtual lifecycle hooks that subclasses
 * override. Awake loads optional first-aid and respawn effect prefabs from Resources by name. The
 * ShowEfx methods create each effect once and reuse it on later calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleBase : MonoBehaviour
{
    // 仅用于editor检视，禁止外部访问
    [Tooltip("禁止外部设定和调用，仅用于editor显示")]
    public RoleNavBase roleNav;
    /// <summary>
    /// Transforms listed for damage placement; the base GetRandomDamagePoint does not read them and
    /// returns the role's own position.
    /// </summary>
    public List<Transform> damagePoints = new List<Transform>();

    [Tooltip("默认角色特效Prefab文件名，可为空")]
    public string prebNameEfxFirstAid = string.Empty;
    public string prebNameEfxRespawn = string.Empty;

    //------------------------------------------------------------------------
    // Calling by Unity Engine
    //------------------------------------------------------------------------
    public virtual void Awake()
    {
        // An empty name skips loading and leaves the prefab null, which makes the matching Show
        // method do nothing.
        if (!string.IsNullOrEmpty(prebNameEfxFirstAid))
        {
            // The as cast leaves the prefab null when no asset exists at that path or the loaded
            // asset is not a GameObject.
            GoPrefabEfxFirstAid = Resources.Load(prebNameEfxFirstAid) as GameObject; 
        }

        if (!string.IsNullOrEmpty(prebNameEfxRespawn))
        {
            GoPrefabEfxRespawn = Resources.Load(prebNameEfxRespawn) as GameObject;
        }
    }

    //------------------------------------------------------------------------
    public virtual void Start()
    {
    }

    //------------------------------------------------------------------------
    public virtual void OnDestroy()
    {
    }

    //------------------------------------------------------------------------
    // attribute data
    public HpDamage RoleHp { get; set; }

    //------------------------------------------------------------------------
    public virtual RoleSkinData SkinData { get; set; }

    //------------------------------------------------------------------------
    public RoleNavBase RoleNav
    {
        get
        {
            return roleNav;
        }
        set
        {
            roleNav = value;
        }
    }

    //------------------------------------------------------------------------
    // 角色动画控制器（原则上所有角色都需要自己的动画控制器）
    public static int HashAnimUnset = -999;
    /// <summary>
    /// RoleAttack reads layer 0 of this Animator for every state check, so it must be set before
    /// attacks update; HashAnimUnset marks an animation hash that has not been configured.
    /// </summary>
    public Animator RoleAnimator { get; set; }

    //------------------------------------------------------------------------
    // 派生类需要实现该接口
    //------------------------------------------------------------------------
    public virtual void PreLoadObj()
    {
    }

    //------------------------------------------------------------------------
    public virtual void Birth()
    {
    }

    //------------------------------------------------------------------------
    public virtual void PlayEnterCamera()
    {
    }

    //------------------------------------------------------------------------
    public virtual Vector3 GetRandomDamagePoint()
    {
        return transform.position;
    }

    //------------------------------------------------------------------------
    // 视觉特效
    //------------------------------------------------------------------------
    public GameObject GoPrefabEfxFirstAid { get; set; }
    public GameObject GoPrefabEfxRespawn { get; set; }
    public GameObject GoEfxFirstAid { get; set; }
    public GameObject GoEfxRespawn { get; set; }

    //------------------------------------------------------------------------
    public void ShowEfxRespawn(Vector3 pos)
    {
        if (GoPrefabEfxRespawn != null)
        {
            if(GoEfxRespawn == null)
            {
                // The first call instantiates the effect; later calls restart the first
                // ParticleSystem found in its children from time zero instead of making a new
                // copy.
                GoEfxRespawn = GameObject.Instantiate(GoPrefabEfxRespawn);
            }
            else
            {
                ParticleSystem fs = GoEfxRespawn.GetComponentInChildren<ParticleSystem>();
                fs.time = 0.0f;

                fs.Play();
            }

            // The effect is re-parented to this role and moved to pos on every call, so the single
            // instance sits wherever it was last requested.
            GoEfxRespawn.transform.parent = transform;
            GoEfxRespawn.transform.position = pos;
            GoEfxRespawn.SetActive(true);
        }
    }

    //------------------------------------------------------------------------
    public void ShowExfFirstAid(Vector3 pos)
    {
        if (GoPrefabEfxFirstAid != null)
        {
            if (GoEfxFirstAid == null)
            {
                // Follows the same create-once, restart-later pattern as the respawn effect, using
                // its own GoEfxFirstAid instance.
                GoEfxFirstAid = GameObject.Instantiate(GoPrefabEfxFirstAid);
            }
            else
            {
                ParticleSystem fs = GoEfxFirstAid.GetComponentInChildren<ParticleSystem>();
                fs.time = 0.0f;

                fs.Play();
            }

            GoEfxFirstAid.transform.parent = transform;
            GoEfxFirstAid.transform.position = pos;
            GoEfxFirstAid.SetActive(true);
        }
    }
}
