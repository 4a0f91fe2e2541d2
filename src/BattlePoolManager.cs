/*
 * Hands out reusable object pools for battle effects and projectiles, one per prefab name within
 * each of eight categories, creating a pool the first time a name is requested. Every pool in a
 * category carries the same poolName, so GetPoolRoot gives them one shared scene parent, itself
 * placed under a single lazily built top-level root. GetTempGoRoot keeps a separate set of named,
 * unparented scene objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattlePoolManager : MonoBehaviour
{
	static BattlePoolManager _instance;
	
	GameObject allPoolRoot;
	/// <summary>
	/// Each category dictionary maps a prefab's name to its pool; the categories are separate, so
	/// one prefab name can own a pool in several of them.
	/// </summary>
	Dictionary<string, ReusePool> hpTextPools = new Dictionary<string, ReusePool>();
	Dictionary<string, ReusePool> killDropPools = new Dictionary<string, ReusePool>();
	Dictionary<string, ReusePool> powerHitPools = new Dictionary<string, ReusePool>();
	Dictionary<string, ReusePool> muzzlePools = new Dictionary<string, ReusePool>();
	Dictionary<string, ReusePool> shellPools = new Dictionary<string, ReusePool>();
	Dictionary<string, ReusePool> bulletPools = new Dictionary<string, ReusePool>();
	Dictionary<string, ReusePool> hitPools = new Dictionary<string, ReusePool>();
	Dictionary<string, ReusePool> explodePools = new Dictionary<string, ReusePool>();
	/// <summary>
	/// Scene parent per pool category name, filled by GetPoolRoot.
	/// </summary>
	Dictionary<string, GameObject> poolRoots = new Dictionary<string, GameObject>();
	/// <summary>
	/// Named roots from GetTempGoRoot, kept apart from the pool hierarchy.
	/// </summary>
	Dictionary<string, GameObject> tempGoRoots = new Dictionary<string, GameObject>();
	
	public static BattlePoolManager instance
	{
		get
		{
			// Uses Unity's null check, so a destroyed cached manager also triggers a new search;
			// the result stays null when no active BattlePoolManager exists in the scene.
			if (_instance == null)
			{
				_instance = FindObjectOfType<BattlePoolManager>();
			}
			return _instance;
		}
	}
	
	public ReusePool GetHpTextPool(GameObject prefab)
	{
		ReusePool pool = null;
		// The key is the prefab's name, not the object, so two distinct prefabs with the same name
		// share one pool, and a null prefab throws here.
		if (!hpTextPools.TryGetValue(prefab.name, out pool))
		{
			pool = new ReusePool();
			pool.poolName = "HpTextPool";
			hpTextPools.Add(prefab.name, pool);
		}
		return pool;
	}
	
	public ReusePool GetKillDropPool(GameObject prefab)
	{
		ReusePool pool = null;
		if (!killDropPools.TryGetValue(prefab.name, out pool))
		{
			pool = new ReusePool();
			pool.poolName = "KillDropPool";
			killDropPools.Add(prefab.name, pool);
		}
		return pool;
	}
	
	public ReusePool GetPowerHitPool(GameObject prefab)
	{
		ReusePool pool = null;
		if (!powerHitPools.TryGetValue(prefab.name, out pool))
		{
			pool = new ReusePool();
			pool.poolName = "PowerHitPool";
			powerHitPools.Add(prefab.name, pool);
		}
		return pool;
	}
	
	public ReusePool GetMuzzlePool(GameObject prefab)
	{
		ReusePool pool = null;
		if (!muzzlePools.TryGetValue(prefab.name, out pool))
		{
			pool = new ReusePool();
			pool.poolName = "MuzzlePool";
			muzzlePools.Add(prefab.name, pool);
		}
		return pool;
	}
	
	public ReusePool GetShellPool(GameObject prefab)
	{
		ReusePool pool = null;
		if (!shellPools.TryGetValue(prefab.name, out pool))
		{
			pool = new ReusePool();
			pool.poolName = "ShellPool";
			shellPools.Add(prefab.name, pool);
		}
		return pool;
	}
	
	public ReusePool GetBulletPool(GameObject prefab)
	{
		ReusePool pool = null;
		if (!bulletPools.TryGetValue(prefab.name, out pool))
		{
			pool = new ReusePool();
			pool.poolName = "BulletPool";
			bulletPools.Add(prefab.name, pool);
		}
		return pool;
	}
	
	public ReusePool GetHitPool(GameObject prefab)
	{
		ReusePool pool = null;
		if (!hitPools.TryGetValue(prefab.name, out pool))
		{
			pool = new ReusePool();
			pool.poolName = "HitPool";
			hitPools.Add(prefab.name, pool);
		}
		return pool;
	}
	
	public ReusePool GetExplodePool(GameObject prefab)
	{
		ReusePool pool = null;
		if (!explodePools.TryGetValue(prefab.name, out pool))
		{
			pool = new ReusePool();
			pool.poolName = "ExplodePool";
			explodePools.Add(prefab.name, pool);
		}
		return pool;
	}
	
	
	
	GameObject GetAllPoolRoot()
	{
		// Built once on demand at the world origin with unit scale; later calls reuse it.
		if (allPoolRoot == null)
		{
			this.allPoolRoot = new GameObject();
			this.allPoolRoot.name = "ReusePools";
			this.allPoolRoot.transform.localScale = Vector3.one;
			this.allPoolRoot.transform.position = Vector3.zero;
			this.allPoolRoot.transform.rotation = Quaternion.identity;
		}
		return this.allPoolRoot;
	}
	
	public GameObject GetPoolRoot(ReusePool pool)
	{
		GameObject root = null;
		// Keyed by poolName, which is the category label set by the getters above, e.g. every
		// bullet prefab's pool resolves to one "BulletPool" object under "ReusePools".
		if (!poolRoots.TryGetValue(pool.poolName, out root))
		{
			root = new GameObject();
			root.name = pool.poolName;
			root.transform.localScale = Vector3.one;
			root.transform.position = Vector3.zero;
			root.transform.rotation = Quaternion.identity;
			root.transform.parent = GetAllPoolRoot().transform;
			poolRoots.Add(pool.poolName, root);
		}
		return root;
	}
	
	public GameObject GetTempGoRoot(string tempGoName)
	{
		GameObject root = null;
		if (!tempGoRoots.TryGetValue(tempGoName, out root))
		{
			root = new GameObject();
			root.name = tempGoName;
			root.transform.localScale = Vector3.one;
			root.transform.position = Vector3.zero;
			root.transform.rotation = Quaternion.identity;
			// Unlike pool roots, these are not parented under the shared "ReusePools" object.
			tempGoRoots.Add(tempGoName, root);
		}
		return root;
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
