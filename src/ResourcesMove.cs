/*
 * Flies a set of sprite objects to a target position with DOTween, one after another. Their
 * starting positions are captured on the first StartMove call and restored before every flight.
 */
using UnityEngine;

using System.Collections.Generic;
using DG.Tweening;

public class ResourcesMove : MonoBehaviour
{
	// [public vars]
	public List<GameObject> allRes = new List<GameObject>();
	
	// [private vars]
	private float durTime = 1f;
	private List<Vector3> initPositions = new List<Vector3>();
	
	// [public properties]
	public float DurTime
	{
		get{
			return durTime;
		}
	}
	
	// [public methods]
	public void StartMove(string spriteName, Vector3 toPos)
	{
		GameObject go;
		
		// init
		if(initPositions.Count == 0){
			for(int i = 0; i < allRes.Count; i++){
				go = allRes[i];
				initPositions.Add(go.transform.position);
			}
		}
		
		// start
		for(int i = 0; i < allRes.Count; i++){
			go = allRes[i];
			
			// reset
			go.GetComponent<UISprite>().spriteName = spriteName;
			go.transform.position = initPositions[i];
			
			// Each flight lasts 0.6 s and is delayed 0.05 s per index, so the object at i = 3
			// starts 0.15 s after the first; the InBack ease pulls back before moving forward.
			go.transform.DOMove(toPos, 0.6f).SetDelay(0.05f*i).SetEase(Ease.InBack);
		}
	}
}
