/*
 * One row in the part-source level list. It shows the level's difficulty, number and name, and
 * swaps between a lock and a go button depending on the player's unlock state for that level.
 * Clicks are forwarded with the row's own GameObject.
 */
using UnityEngine;

public class WeaponPartLevelItem : MonoBehaviour {
	public delegate void ItemBtnDelegate(GameObject item);
	public ItemBtnDelegate OnGoLevelBtnClick = null;
	public UILabel chapterLabel = null;
	public UILabel nameLabel = null;
	public GameObject lockBtn = null;
	public GameObject goLevelBtn = null;
	
	private LevelData levelData = null;
	private LevelDataArchive archiveData = null;
	
	public LevelData ProduceLevelData {
		get {
			return levelData;
		}
		// The setter also fetches the player's archive for this level ID. Refresh reads that
		// archive, so the setter must run first.
		set {
			levelData = value;
			archiveData = DataCenter.instance.PlayerArchive.GetLevelArchive(
				levelData.ID);
		}
	}
	
	// Use this for initialization
	void Start () {		
		UIEventListener.Get(goLevelBtn).onClick += OnGoLevelClicked;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Exactly one of lockBtn and goLevelBtn is active after this call.
	/// </summary>
	public void Refresh() {
		chapterLabel.text = ProduceLevelData.GetHardDsp() + " 第 " + ProduceLevelData.Level + " 关";
		nameLabel.text = ProduceLevelData.Name;
		if (archiveData.UnLock) {
			lockBtn.SetActive(false);
			goLevelBtn.SetActive(true);
		} else {
			lockBtn.SetActive(true);
			goLevelBtn.SetActive(false);
		}
	}
	
	private void OnGoLevelClicked(GameObject go) {
		if (OnGoLevelBtnClick != null) {
			OnGoLevelBtnClick(this.gameObject);
		}
	}	
}
