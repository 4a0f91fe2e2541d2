/*
 * Base for a role-select button: it keeps lock, unlock-level and equipped flags and shows one of
 * three overlays from them. Refresh hides all three, then shows the lock when locked, else the
 * head when equipped, else the add marker. A slot that is both locked and equipped therefore shows
 * only the lock. Overlays left unassigned are skipped by the null checks.
 */
using UnityEngine;

public class CharSelectItemBase : MonoBehaviour
{
    public UILabel roleName;
    public GameObject goItemHead;
    public UISprite roleIcon;
    public GameObject goItemLock;
    public GameObject goItemAdd;


    /// <summary>
    /// Subclasses override these checks to report which kind of slot they are.
    /// </summary>
    public virtual bool IsPlayer()
    {
        return false;
    }

    public virtual bool IsMerc()
    {
        return false;
    }

    public bool IsLocked
    {
        get;
        set;
    }

    public int UnlockLevel
    {
        get;
        set;
    }

    public bool IsEquiped
    {
        get;
        set;
    }

    public virtual void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public virtual void Refresh()
    {
        SetItemLockActive(false);
        SetItemAddActive(false);
        SetItemHeadActive(false);

        if (IsLocked)
        {
            SetItemLockActive(true);
        }
        else if (IsEquiped)
        {
            SetItemHeadActive(true);
        }
        else
        {
            SetItemAddActive(true);
        }

    }

    private void SetItemLockActive(bool active)
    {
        if(goItemLock!=null)
        {
            goItemLock.SetActive(active);
        }
    }

    private void SetItemAddActive(bool active)
    {
        if (goItemAdd != null)
        {
            goItemAdd.SetActive(active);
        }
    }

    private void SetItemHeadActive(bool active)
    {
        if (goItemHead != null)
        {
            goItemHead.SetActive(active);
        }
    }
}
