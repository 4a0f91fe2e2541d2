/*
 * Tracks which role the equip buttons refer to and opens the upgrade dialog for a clicked
 * category. SelectPlayer or SelectMerc points EquipUpRole at one of two preallocated info objects.
 * Refresh pushes EntryRoot into each button, refreshes it, and tells DataCenter whether any
 * category can be upgraded.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharEquipsPanel : MonoBehaviour
{
    public EntryUIController EntryRoot { get; set; }
    public PanelCharInfo PanelRoot { get; set; }

	private EquipUpInfoBase equipUpRole;
	public EquipUpInfoBase EquipUpRole
	{
		get{return equipUpRole;} 
	}

	private EquipUpInfoPlayer equipUpRolePlayer = new EquipUpInfoPlayer ();
	private	EquipUpInfoMerc	equipUpRoleMerc = new EquipUpInfoMerc();

	public EquipUpDialog equipUpDialog;

	public List<GameObject> equipsBtns = new List<GameObject>();

	void Start ()
	{
		// EntryRoot is set by PanelCharInfo.Awake, which can run after this object's Awake; Start follows every Awake.
		equipUpDialog.EntryRoot = EntryRoot;
		for (int i = 0; i < equipsBtns.Count; ++i) 
		{
			UIEventListener.Get(equipsBtns[i]).onClick += OnEquipsBtnClick;
		}
	}
	
	void Update ()
	{
	
	}

	public void SelectPlayer()
	{
		equipUpRole = equipUpRolePlayer;
	}

	public void SelectMerc()
	{
		// The single merc info object is reused and only its ItemData is replaced, so PanelRoot
		// and its MercGroup must already be set.
		CharSelectItemMerc mercBtn = PanelRoot.MercGroup.GetRoleCategoryBtn();

		equipUpRoleMerc.ItemData = mercBtn.ItemData;
		equipUpRole = equipUpRoleMerc;
	}
	
	public void Refresh()
	{
		// Starts false, so the team flag is set only when at least one button reports
		// equipUpEnable; an empty list clears it.
		bool equipUpEnable = false;
		
		for (int i = 0; i < equipsBtns.Count; ++i)
		{
			EquipUpCategoryBtn equipUpBtn = equipsBtns[i].GetComponent<EquipUpCategoryBtn>();
            equipUpBtn.EntryRoot = EntryRoot;
			equipUpBtn.Refresh();

			if (equipUpBtn.equipUpEnable)
			{
				equipUpEnable = true;
			}
		}
		
		DataCenter.instance.TeamNewEquipUpEnable = equipUpEnable;
		DataCenter.instance.ChangeTeamNew();
	}


	void OnEquipsBtnClick(GameObject go)
	{
		EquipUpCategoryBtn equipUpBtn = go.GetComponent<EquipUpCategoryBtn>();
		equipUpDialog.EnterShow(equipUpBtn.equipCategoryID);
	}

}
