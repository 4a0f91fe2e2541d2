/*
 * Shows story pages one at a time, moving on after a timer or a skip click, then hides itself and
 * fires OnPageOver. StartWatch activates the object. Update counts elapsed time only while
 * watching, and PageDown and PageShow share currentIndex and the hold timer.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class OpenStoryDialog : MonoBehaviour
{
	public delegate void PageOverDelegate ();

	public PageOverDelegate OnPageOver;

	public GameObject goSkipBtn;
	
	public List<GameObject> goStoryItems = new List<GameObject> ();
	public int currentIndex;
	public float storyHoldTime = 2f;

	private float storyHoldTimed;

	private bool isWatching;
	
	void Start ()
	{
		UIEventListener.Get (this.goSkipBtn).onClick += OnSkipBtnClicked;
	}
	
	void Update ()
	{
		if (! isWatching)
		{
			return;
		}

		this.storyHoldTimed += Time.deltaTime;

		// PageShow resets storyHoldTimed to zero on every advance, so each page stays up for
		// storyHoldTime seconds.
		if (this.storyHoldTimed >= this.storyHoldTime)
		{
			this.PageDown ();
		}
	}

	public void StartWatch ()
	{
		isWatching = true;
		gameObject.SetActive (true);
		this.PageShow ();
	}

	private void PageShow ()
	{
		// Once the index passes the last page, watching stops, so Update stops advancing.
		if (currentIndex >= goStoryItems.Count)
		{
			Debug.Log ("观看进入引导完毕，进入主页面");
			this.isWatching = false;
			gameObject.SetActive (false);
			if (this.OnPageOver != null)
			{
				this.OnPageOver.Invoke ();
			}
			return;
		}
		Debug.Log ("观看进入引导第 " + this.currentIndex + " 页");
		this.storyHoldTimed = 0;
		this.HideAll ();
		this.goStoryItems [this.currentIndex].SetActive (true);
	}

	private void PageDown ()
	{
		this.currentIndex++;
		this.PageShow ();
	}

	private void OnSkipBtnClicked (GameObject go)
	{
		// The event name carries the 1-based number of the page being skipped.
		AnalyseUtil.CountEventOnceTutorial ("开场剧情跳过" + (this.currentIndex + 1));
		this.PageDown ();
	}

	private void HideAll ()
	{
		for (int i = 0; i < goStoryItems.Count; i++)
		{
			goStoryItems [i].SetActive (false);
		}
	}
}
