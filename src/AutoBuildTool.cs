using UnityEngine;

/// <summary>
/// Empty MonoBehaviour with no build logic.
/// </summary>
public class AutoBuildTool : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}
