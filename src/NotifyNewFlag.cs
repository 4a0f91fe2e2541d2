/*
 * Shows or hides a "new" marker object, and does nothing when no marker is assigned.
 */
using UnityEngine;

public class NotifyNewFlag : MonoBehaviour
{
	// [public vars]
	public GameObject goNew;
	
	void Start()
	{
	}
	
	void Update()
	{
	}
	
	public void Refresh(bool hasNew)
	{
		if(goNew == null){
			return;
		}
		goNew.SetActive(hasNew);
	}
}
