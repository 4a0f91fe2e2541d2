/*
 * A hand-choice dialog for one weapon. The caller sets WeaponSeqID and calls EnterShow. The main
 * or assistant button equips that weapon to the matching hand, raises the warehouse and
 * character-info notifications, and hides the dialog. Close only hides it.
 */
using UnityEngine;

public class WeaponEquipHandDialog : MonoBehaviour 
{
	public GameObject goMainBtn;
	public GameObject goAssistantBtn;
	public GameObject goCloseBtn;

	public string WeaponSeqID
	{
		get;
		set;
	}

	// Use this for initialization
	void Start () 
	{
		// Listeners are attached in Start, which runs the first time the object is active.
		UIEventListener.Get(goMainBtn).onClick += OnMainBtnClicked;
		UIEventListener.Get(goAssistantBtn).onClick += OnAssistantBtnClicked;
		UIEventListener.Get(goCloseBtn).onClick += OnCloseClicked;
	}

	public void EnterShow()
	{
		gameObject.SetActive(true);
	}

	
	/// <summary>
	/// 0 means main and 1 means assist. Any other value equips nothing but still raises both
	/// notifications.
	/// </summary>
	private void Equip(int hand)
	{
		switch (hand)
		{
		case 0:
			DataCenter.instance.EquipWeaponToMain(WeaponSeqID);
			break;
		case 1:
			DataCenter.instance.EquipWeaponToAssist(WeaponSeqID);
			break;
		}
		DataCenter.instance.ChangeWareHouse(WareHouseChanges.WeaponEquip);
		DataCenter.instance.ChangeCharInfo();
	}
	
	private void OnMainBtnClicked(GameObject go)
	{
		Equip(0);
		gameObject.SetActive(false);
	}
	
	private void OnAssistantBtnClicked(GameObject go)
	{
		Equip(1);
		gameObject.SetActive(false);
	}

	private void OnCloseClicked(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
