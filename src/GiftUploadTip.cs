/*
 * Shows a tip while the player's channel, QQ, phone, role level, stage and timestamp are posted
 * over HTTP, then hides itself. EnterShow starts a 2.5-second TriggerTimer and the post together.
 * OnPostDone only records that the post succeeded. The upload is marked as done only when the
 * timer fires after success has been recorded. Cancel, or a timeout without success, resets the
 * poster and hides the panel.
 */
using UnityEngine;
using System;

public class GiftUploadTip : MonoBehaviour {
    public GameObject goCancelBtn;

    private HttpPostUtils httpUtils; 
    private bool IsPostDataSucc { get; set; }
    private TriggerTimer timer;

    // Use this for initialization
    void Start () 
	{
        UIEventListener.Get(goCancelBtn).onClick += this.OnCancelBtnClicked;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    public void EnterShow()
    {
        this.gameObject.SetActive(true);
        IsPostDataSucc = false;
        // The TriggerTimer and HttpPostUtils components are reused across shows. An existing one
        // is stopped or reset before its callback is reassigned for this run.
        timer = this.gameObject.GetComponent<TriggerTimer>();
        if (timer == null)
        {
            timer = this.gameObject.AddComponent<TriggerTimer>();
        }
        else
        {
            timer.StopTrigger();
        }
        timer.OnTriggerDone = this.OnPostTimeOut;
        timer.RunTrigger(2.5f);

        //Post
        HttpUserInfoData postData = new HttpUserInfoData();
        postData.ChannelID = DataCenter.channelID;
        postData.QQ = DataCenter.instance.PlayerArchive.RoleData.QQ;
        postData.Phone = DataCenter.instance.PlayerArchive.RoleData.Phone;
        postData.UserLevel = DataCenter.instance.PlayerArchive.RoleData.RoleLevel;
        LevelData levelData = DataCenter.instance.GetDefaultLevelData();
        postData.StageNum = levelData.Level;
        DateTime timeNow = DataCenter.PhoneTime();
        // The timestamp uses the phone's clock, formatted as year-month-day and 24-hour time to
        // the second.
        postData.TimeStamp = timeNow.ToString("yyyy-MM-dd HH:mm:ss");

        httpUtils = this.gameObject.GetComponent<HttpPostUtils>();
        if (httpUtils == null)
        {
            httpUtils = this.gameObject.AddComponent<HttpPostUtils>();
        }
        else 
        {
            httpUtils.Reset();
        }
        httpUtils.OnPostDone = this.OnPostDone;
        httpUtils.PostData(postData);
    }

    private void OnCancelBtnClicked(GameObject go)
    {
        IsPostDataSucc = false;
        httpUtils.Reset();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Success is judged only when the 2.5-second timer fires, so a reply that lands later than
    /// that takes the failure branch.
    /// </summary>
    private void OnPostTimeOut(GameObject goPrefab, GameObject go)
    {
        if (IsPostDataSucc)
        {
            DataCenter.instance.PlayerArchive.RoleData.IsUploaded = true;
            this.gameObject.SetActive(false);
        }
        else
        {
            IsPostDataSucc = false;
            httpUtils.Reset();
            this.gameObject.SetActive(false);
        }
    }

    private void OnPostDone()
    {
        IsPostDataSucc = true;
    }

}
