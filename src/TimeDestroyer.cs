using UnityEngine;

/// <summary>
/// Destroys its GameObject lifeTime seconds after Start. Changing lifeTime after Start has no
/// effect.
/// </summary>
public class TimeDestroyer : MonoBehaviour {

    public float lifeTime = 10f;

	// Use this for initialization
	void Start () {
        // lifeTime秒后销毁自己
        Destroy(this.gameObject, lifeTime);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
