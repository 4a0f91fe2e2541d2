using UnityEngine;

public class EventRoleActions : MonoBehaviour
{  
    public bool IsChangingMag { get; set; }

    private void Awake()
    {
        IsChangingMag = false;
    }

    // Use this for initialization
    void Start()
    {
  
    }

    // Update is called once per frame
    void Update()
    {
  
    }

    //On Role Event
    public void OnRoleEventChangeMag(int changingMag)
    {
        // The animation event passes 1 when a reload starts. Any other value ends it.
        if (changingMag == 1)
        {
            IsChangingMag = true;
        }
        else
        {
            IsChangingMag = false;
        }
    }

}
