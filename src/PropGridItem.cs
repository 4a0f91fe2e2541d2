/*
 * A props-grid cell with no quality tint. Refresh shows the sprite, name and held amount for
 * propData, which must be set first.
 */
using UnityEngine;

public class PropGridItem : MonoBehaviour {
	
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
		this.itemSprite.spriteName = this.propData.Sprite;
		this.nameLabel.text = this.propData.Name;
		this.amountLabel.text = "" + DataCenter.instance.PlayerArchive.GetPropAmount(propData.ID);
	}
}
