using UnityEngine;

/// <summary>
/// Holds only a level ID, editable in the Inspector. It has no behaviour.
/// </summary>
public class DungeonSelectBtn : MonoBehaviour
{
    public string levelID = "89101";
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
