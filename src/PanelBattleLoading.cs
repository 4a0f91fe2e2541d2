using UnityEngine;

/// <summary>
/// Only checks in Awake that the loading panel reference is assigned.
/// </summary>
public class PanelBattleLoading : MonoBehaviour 
{
    public GameObject goPanelBattleLoading;

    void Awake()
    {
        if (goPanelBattleLoading == null)
        {
            Debug.Log("Missing goPanelBattleFail error!");
        }
    }

    // Use this for initialization
    void Start () 
	{
	
	}

    // Update is called once per frame
    void Update () 
	{
	
	}
}
