/*
 * Shows the loading panel and activates one entry of loadingItems chosen at random, deactivating
 * all the others.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PanelLoading : MonoBehaviour {

    private EntryUIController entryController;

    public List<GameObject> loadingItems = new List<GameObject>();

	// Use this for initialization
    void Awake()
    {
        entryController = GetComponent<EntryUIController>();
    }
	void Start () {
	
	}	
	// Update is called once per frame
	void Update () {
	
	}

    public void EnterShow()
    {
        entryController.goPanelLoading.SetActive(true);

        if (loadingItems.Count == 0)
        {
            Debug.Log("缺少loading页面设定！");
            return;
        }

        //选取任意的公告板显示
        int idx = UnityEngine.Random.Range(0, this.loadingItems.Count);
        for (int i = 0; i < this.loadingItems.Count; ++i)
        {
            if (idx == i)
            {
                this.loadingItems[i].SetActive(true);
            }
            else
            {
                this.loadingItems[i].SetActive(false);
            }
        }
    }
}
