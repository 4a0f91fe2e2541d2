/*
 * A single required-part line for an upgrade. It shows the part's sprite, name and quality colour,
 * plus an owned/required count that turns red when short.
 */
using UnityEngine;

public class WeaponPartUpItem : MonoBehaviour {

	public UISprite partSprite = null;
	public UILabel nameLabel = null;
	public UISprite qualitySprite = null;
	public UILabel amountLabel = null; // eg : 4 / 30
	
	public int partHasAmount = 0;
	public int partReqAmount = 0;
	public string partID = string.Empty;
	
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	public void Refresh(PropData propData, int hasAmount, int reqAmount) {
		partID = propData.ID;
		partHasAmount = hasAmount;
		partReqAmount = reqAmount;
		
		partSprite.spriteName = propData.Sprite;
		nameLabel.text = propData.Name;
		qualitySprite.color = WeaponQuality.GetPropColor(propData.Star);
		amountLabel.text = hasAmount + "/" + reqAmount;
		if (IsPartEnough()) {
			amountLabel.color = Color.white;
		} else {
			amountLabel.color = Color.red;
		}
	}
	
	/// <summary>
	/// Equal counts count as enough. 4/30 is red, while 30/30 and 31/30 are white.
	/// </summary>
	public bool IsPartEnough() {
		if (partHasAmount >= partReqAmount) {
			return true;
		}
		return false;
	}
}
