/*
 * Sends a JSON-serialized user info payload as a single form field through Unity's WWW and reports
 * completion through a delegate. IsDataSending is a busy flag: PostData refuses to start while it
 * is set, GET and POST set it, and the coroutine clears it when the request ends. OnPostDone fires
 * only on success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HttpPostUtils : MonoBehaviour
{
	// Delegate
	public delegate void HttpDelegate();
	
	// [public vars]
	public HttpDelegate OnPostDone;
	
	public bool IsDataSending = false;

	// [private vars]
	public string postUrl = "http://www.baidu.com";
	private string fieldName = "datainfo";	
	
	void Start()
	{
	}
	
	void Update()
	{
	}
	
	public void Reset()
	{
		IsDataSending = false;
	}
	
	public void PostData(HttpUserInfoData data)
	{
		if(IsDataSending) {
			Debug.Log("已经有数据正在发送中...");
			return;
		}
		
		Dictionary<string, string> dicPostData = new Dictionary<string,string>();
		// The whole JSON text goes into the one form field named by fieldName.
		dicPostData[fieldName] = data.JsonNode().ToString();
		POST(postUrl, dicPostData);
	}
	
	// Method GET
	public WWW GET(string url)
	{
		Debug.Log("准备发送GET请求");
		IsDataSending = true;
		
		WWW www = new WWW(url);
		StartCoroutine(WaitForRequest(www));
		return www;
	}
	
	// Method POST
	public WWW POST(string url, Dictionary<string, string> post)
	{
		IsDataSending = true;
		
		WWWForm form = new WWWForm();
		foreach(KeyValuePair<string,string> post_arg in post){
			form.AddField(post_arg.Key, post_arg.Value);
			Debug.Log("准备发送POST数据" + post_arg.Key + "=" + post_arg.Value);
		}
		
		WWW www = new WWW(url, form);
		StartCoroutine(WaitForRequest(www));
		return www;
	}
	
	private IEnumerator WaitForRequest(WWW www)
	{
		// Yielding the WWW suspends the coroutine until the request completes.
		yield return www;
		
		if(www.error == null){
			Debug.Log("数据发送成功: " + www.text);
			PostDone(true);
		}else{
			Debug.Log("数据发送错误: " + www.error);
			PostDone(false);
		}
	}
	
	private void PostDone(bool succ)
	{
		// Also cleared on failure so a later PostData can send again; Reset clears it by hand.
		IsDataSending = false;
		
		if(succ && OnPostDone != null){
			OnPostDone.Invoke();
		}
	}
}
