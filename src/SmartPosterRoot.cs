/*
 * On Start, hands its own GameObject to GlobalPosterUtils.LoadPosters.
 */
using UnityEngine;

public class SmartPosterRoot : MonoBehaviour
{
    private void Start()
    {
        GlobalPosterUtils.Instance.LoadPosters(this.gameObject);
    }

    private void Update()
    {

    }

}
