/*
 * One parts-grid cell. Refresh tints the quality frame by star, sets sprite and name, and prints
 * the held amount; propData must be set first.
 */
using UnityEngine;

public class PartGridItem : MonoBehaviour {
	
	public UISprite qualitySprite;
	public UISprite itemSprite;
	public UILabel nameLabel;
	public UILabel amountLabel;
	public PropData propData;

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public void Refresh() {
		this.qualitySprite.color = WeaponQuality.GetPropColor(this.propData.Star);
		this.itemSprite.spriteName = this.propData.Sprite;
		this.nameLabel.text = this.propData.Name;
		this.amountLabel.text = "" + DataCenter.instance.PlayerArchive.GetPropAmount(propData.ID);
	}
}
