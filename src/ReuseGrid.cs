/*
 * Fills an NGUI UIGrid with item objects and reuses those created earlier. A pass runs StartGrid,
 * then UpdateItem once per data key, then EndGrid. Existing items are reused in order, new ones
 * are cloned from the template when they run out, and leftover items are hidden. Callers supply
 * data binding, refresh and optional sorting through delegates.
 */
using UnityEngine;
using System.Collections.Generic;

// 重用列表UIGrid
public class ReuseGrid
{
	// [public vars]
	public delegate void OnItemChange1(GameObject goItem, string itemKey);
	public delegate void OnItemChange2(GameObject goItem);

	public OnItemChange1 OnItemDataSave;
	public OnItemChange2 OnItemRefresh;

	public System.Comparison<Transform> OnGridCustomSort;
	
	// [private vars]
	private GameObject goGridRoot;
	private GameObject goItemTemplate;
	
	private UIGrid uiGrid;
	
	private int itemCount = 0;
	/// <summary>
	/// Index of the next existing item to reuse during a pass; itemCount is how many items existed
	/// when the pass began.
	/// </summary>
	private int refreshIndex = 0;
	
	private List<GameObject> gridItems = new List<GameObject>();
	
	// [public properties]
	public GameObject GridRoot
	{
		get{
			return goGridRoot;
		}
		set{
			goGridRoot = value;
			// Setting the root also caches its UIGrid, so GridRoot must be set before a pass
			// starts.
			uiGrid = goGridRoot.GetComponent<UIGrid>();
		}
	}
	
	public GameObject ItemTemplate
	{
		get{
			return goItemTemplate;
		}
		set{
			goItemTemplate = value;
		}
	}
	
	public List<GameObject> GridItems
	{
		get{
			return gridItems;
		}
	}
	
	// [public methods]
	// 开始显示
	public void StartGrid()
	{
		// The template is hidden so it does not show up as a grid entry.
		goItemTemplate.SetActive(false);
		
		itemCount = GridItems.Count;
		refreshIndex = 0;
	}
	
	// 更新物件
	public void UpdateItem(string itemKey)
	{
		GameObject goGridItem = null;
		if(refreshIndex < itemCount){
			gridItems[refreshIndex].gameObject.SetActive(true);

			goGridItem = gridItems[refreshIndex];
			if(OnItemDataSave != null){
				OnItemDataSave(goGridItem, itemKey);
			}
			refreshIndex++;
		}else{
			// Past the reused items, a clone is added to the grid and the list; it is not counted
			// in itemCount, so EndGrid leaves it visible. With 5 existing items and 7 keys, 2
			// clones are made.
			goGridItem = (GameObject)GameObject.Instantiate(goItemTemplate);
			goGridItem.SetActive(true);
			
			if(OnItemDataSave != null){
				OnItemDataSave(goGridItem, itemKey);
			}
			
			uiGrid.AddChild(goGridItem.transform);
			goGridItem.transform.localScale = goItemTemplate.transform.localScale;

			GridItems.Add(goGridItem);
		}
		
		RefreshItem(goGridItem);
	}
	
	// 结束显示
	public void EndGrid()
	{
		// Hides the unused items: with 5 existing items and 3 keys, items 3 and 4 are deactivated.
		while(refreshIndex < itemCount){
			gridItems[refreshIndex].gameObject.SetActive(false);
			refreshIndex++;
		}
		
		if(OnGridCustomSort != null){
			uiGrid.sorting = UIGrid.Sorting.Custom;
			uiGrid.onCustomSort = OnGridCustomSort;
		}else{
			uiGrid.sorting = UIGrid.Sorting.None;
		}
		uiGrid.repositionNow = true;
		uiGrid.Reposition();
	}
	
	// 刷新单个物件
	private void RefreshItem(GameObject goGridItem)
	{
		if(OnItemRefresh != null){
			OnItemRefresh(goGridItem);
		}
	}
	
	// 刷新已经显示的物件
	public void RefreshItems()
	{
		for(int i = 0; i < GridItems.Count; i++){
			// Only active items are refreshed, so items hidden by EndGrid are skipped.
			if(GridItems[i].gameObject.activeSelf){
				RefreshItem(GridItems[i]);
			}
		}
	}
}
