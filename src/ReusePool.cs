/*
 * Pools GameObjects in three lists: every object created, those handed out, and those returned. A
 * get takes the oldest returned object and reactivates it, or instantiates the prefab when none is
 * left. A return deactivates the object and moves it to the returned list. GetUIGo parents through
 * NGUI. GetGo sets position and rotation, and its shorter overloads place new objects under a root
 * from BattlePoolManager.
 */
using UnityEngine;
using System.Collections.Generic;


// 可重用的对象池
public class ReusePool
{
	public string poolName = "ReusePool";
	
	// [private vars]
	private List<GameObject> allGos = new List<GameObject>();
	
	private List<GameObject> aliveGos = new List<GameObject>();
	private List<GameObject> deadGos = new List<GameObject>();
	
	// [public properties]
	public List<GameObject> AllGos{
		get{
			return allGos;
		}
	}
	
	public List<GameObject> AliveGos{
		get{
			return aliveGos;
		}
	}
	
	public List<GameObject> DeadGos{
		get{
			return deadGos;
		}
	}
	
	// [public method]
	// 作为UI显示对象
	public GameObject GetUIGo(GameObject parent, GameObject prefab)
	{
		// 优先从停止活动的对象中获取
		GameObject go = null;
		if(deadGos.Count > 0){
			int idx = 0;
			// Index 0 is the oldest returned object. A destroyed object compares equal to null, so
			// it is dropped with a warning and a new instance is made below.
			go = deadGos[idx];
			deadGos.RemoveAt(idx);
			
			if(go == null){
				Debug.LogWarning("对象已经被销毁！");
			}
		}
		
		// 扩充
		if(go == null){
			go = NGUITools.AddChild(parent, prefab);
			go.transform.localScale = prefab.transform.localScale;
			allGos.Add(go);
			
			// 存活
			aliveGos.Add(go);
		}else{
			aliveGos.Add(go);
			go.SetActive(true);
			// A reused object is re-parented to the requested parent and gets its scale back from
			// the prefab.
			go.transform.parent = parent.transform;
			go.transform.localScale = prefab.transform.localScale;
		}
		
		return go;
	}
	
	// 在BattlePoolManager的子池节点上面添加
	public GameObject GetGo(GameObject goRoot, GameObject prefab)
	{
		return GetGo(goRoot, prefab, Vector3.zero, Quaternion.identity);
	}
	
	// 申请资源
	public GameObject GetGo(GameObject prefab)
	{
		return GetGo(prefab, Vector3.zero, Quaternion.identity);
	}
	
	// 申请资源
	public GameObject GetGo(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		GameObject goChildPoolRoot = BattlePoolManager.instance.GetPoolRoot(this);
		return GetGo(goChildPoolRoot, prefab, position, rotation);
	}
	
	// 指定添加在什么节点下
	public GameObject GetGo(GameObject goRoot, GameObject prefab, Vector3 position, Quaternion rotation)
	{
		// 优先从停止活动的对象中获取
		GameObject go = null;
		if(deadGos.Count > 0){
			int idx = 0;
			go = deadGos[idx];
			deadGos.RemoveAt(idx);
			
			if(go == null){
				Debug.LogWarning("对象已经被销毁！");
			}
		}
		
		// 扩充
		if(go == null){
			go = (GameObject)GameObject.Instantiate(prefab);
			// A new instance is parented under goRoot; a reused object keeps its current parent
			// and only gets position, rotation and scale.
			go.transform.parent = goRoot.transform;
			go.transform.position = position;
			go.transform.rotation = rotation;
			go.transform.localScale = prefab.transform.localScale;
			allGos.Add(go);
			
			// 存活
			aliveGos.Add(go);
		}else{
			aliveGos.Add(go);
			go.SetActive(true);
			
			// 回收的对象
			go.transform.position = position;
			go.transform.rotation = rotation;
			go.transform.localScale = prefab.transform.localScale;
		}
		
		return go;
	}
	
	// 释放资源
	public void DeadGo(GameObject go)
	{
		int count = aliveGos.Count;
		int idx = -1;
		// Reference search through the alive list; the object is still deactivated and added to
		// deadGos after a log when it is not found there.
		for(int i = 0; i < count; i++){
			if(go == aliveGos[i]){
				idx = i;
				break;
			}
		}

		if(idx != -1){
			aliveGos.RemoveAt(idx);
		}else{
			// [未找到对象分支]
			Debug.Log("存活列表中未找到对象错误！" + poolName + "/" + go.name);
		}
		
		deadGos.Add(go);
		go.SetActive(false);
	}
	
	// 释放所有对象
	public void DeadAllGo()
	{
		foreach(GameObject go in aliveGos){
			go.SetActive(false);
		}
		// All alive objects are appended to the dead list in their current order and the alive
		// list is emptied; allGos is unchanged.
		deadGos.AddRange(aliveGos);
		aliveGos.Clear();
	}
}
