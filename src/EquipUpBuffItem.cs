using UnityEngine;

public class EquipUpBuffItem : MonoBehaviour
{
    public UILabel buffName;
    public UILabel buffFrom;
    public UILabel buffTo;
    public EquipUpBuffPairData buffPair;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Copies the buff pair to the labels; buffPair must be set before this is called.
    /// </summary>
    public void Refresh()
    {
        buffName.text = buffPair.buffName;
        buffFrom.text = "" + buffPair.buffFrom;
        buffTo.text = "" + buffPair.buffTo;
    }
}
