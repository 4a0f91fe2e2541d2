/*
 * Decides after data load whether to play the opening story before the default entry panel. If
 * RoleData.ShowOpenStory is set, it clears the flag, hides the panel root and instantiates the
 * story prefab under the UI camera. The dialog's OnPageOver then restores the root, shows the
 * default entry and starts a tutorial. Otherwise it goes straight to the default entry.
 */
using UnityEngine;

public class PanelOpenStory : MonoBehaviour
{
	private UnityEngine.Camera uiCamera;

	private EntryUIController entryController;

	void Awake ()
	{
		entryController = this.GetComponent<EntryUIController>();
		
		DataCenter.instance.OnDataLoaded += OnDataLoaded;
	}

	void Start ()
	{
	}
	
	void Update ()
	{
		
	}

	void OnDestroy ()
	{
		DataCenter.instance.OnDataLoaded -= OnDataLoaded;
	}
	
	private void OnDataLoaded ()
	{
		if (DataCenter.instance.PlayerArchive.RoleData.ShowOpenStory)
		{
			// Clearing the flag before showing means the story plays only on this load.
			DataCenter.instance.PlayerArchive.RoleData.ShowOpenStory = false;
			this.ShowStory ();
			return;
		}
		this.entryController.ShowNextPanel (DataCenter.defaultEntry);
	}
	
	private void ShowStory ()
	{
		this.entryController.goPanelRoot.SetActive (false);
		
		GameObject prefab = Resources.Load ("UI/UI_Prefab_Panel_OpenStory") as GameObject;
		
		GameObject newTipGO = GameObject.Instantiate (prefab) as GameObject;
		// The prefab's own local scale is reapplied after parenting under the camera.
		newTipGO.transform.parent = GetUICamera ().transform;
		newTipGO.transform.localScale = prefab.transform.localScale;
		
		OpenStoryDialog dialog = newTipGO.GetComponent<OpenStoryDialog> ();
		
		dialog.OnPageOver = OnOpenStoryPageOver;
		
		dialog.StartWatch ();
	}
	
	private void OnOpenStoryPageOver ()
	{
		this.entryController.goPanelRoot.SetActive (true);
		this.entryController.ShowNextPanel (DataCenter.defaultEntry);
		TutorialCenter.instance.StartTutorial ("900001", 0);
	}
	
	private UnityEngine.Camera GetUICamera ()
	{
		// The camera for this object's layer is looked up once and cached.
		if (this.uiCamera == null)
		{
			this.uiCamera = NGUITools.FindCameraForLayer (gameObject.layer);
		}
		return this.uiCamera;
	}
}
