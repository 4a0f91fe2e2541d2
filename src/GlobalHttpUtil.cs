/*
 * Fetches a remote text file of cloud parameters with Unity's WWW class inside a coroutine, then
 * hands the finished request to whoever set OnReqDone. UpdateCloudParam records the URL, raises
 * IsDataSending and starts SendGet. When the request ends, SendGet sets IsGotCloud, invokes the
 * callback and then clears IsDataSending. Callers can poll IsDataSending to avoid overlapping
 * requests, and Reset clears the flag by hand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlobalHttpUtil : MonoBehaviour
{
    /// <summary>
    /// 网络回调
    /// </summary>
    public delegate void HttpDelegate(WWW reqData);
    /// <summary>
    /// 网络回调
    /// </summary>
    public HttpDelegate OnReqDone;

    [Tooltip("自有服务器云参数地址，云参数获取不到或者为空时会去拉取Dataeye云参数。此参数只有编辑器下有效，打包时默认使用火星服务器地址。")]
    public string inputUrl = "http://203.0.113.10/gsdata/fktzdzjtcl/Trigger.txt";

    //单例
    private static GlobalHttpUtil _instance = null;
    public static GlobalHttpUtil Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// 自有服务器云参数地址
    /// </summary>
    /// <value>
    /// Cloud Url
    /// </value>
    public string CloudUrl { get; set; }

    //协程控制
    /// <summary>
    /// 数据是否正在发送
    /// </summary>
    public bool IsDataSending
    {
        get;
        set;
    }

    /// <summary>
    /// 是否获取到了云参数
    /// </summary>
    /// <value>
    /// Is Got Cloud
    /// </value>
    public bool IsGotCloud
    {
        get;
        set;
    }

    /// <summary>
    /// 启动与合并Awake方法
    /// </summary>
    void Awake()
    {
        // A later instance returns without registering or destroying itself, so Instance keeps
        // pointing at the first one, and the later copy keeps its inspector URL.
        if (_instance != null)
        {
            Debug.Log("跳过二次实例化！GlobalHttpUtil");
            return;
        }

        Debug.Log("实例化 GlobalHttpUtil");
        _instance = this;
        // The registered instance replaces the inspector value with a fixed address, so at run
        // time the URL typed in the editor is not used.
        inputUrl = "http://gamepack.example/games/fktzdzjtcl/Trigger.txt";
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        IsDataSending = false;
    }
    /// <summary>
    /// 更新云参数
    /// </summary>
    public void UpdateCloudParam()
    {
        Debug.Log("UpdateCloudParam:" + inputUrl);
        // A null or empty URL starts no request and leaves IsDataSending unchanged.
        if (string.IsNullOrEmpty(inputUrl))
        {
            return;
        }

        UpdateCloudParam(inputUrl);
    }
    private void UpdateCloudParam(string url)
    {
        CloudUrl = url;
        IsDataSending = true;

        StartCoroutine(SendGet(url));
    }
    private IEnumerator SendGet(string url)
    {
        WWW reqData = new WWW(url);

        yield return reqData;

        // A transport error and an empty body both count as not fetched, and only non-empty text
        // sets IsGotCloud.
        if (reqData.error != null)
        {
            Debug.Log("自身云数据获取失败 error=" + reqData.error);
            IsGotCloud = false;
        }
        else if (string.IsNullOrEmpty(reqData.text))
        {
            Debug.Log("自身云数据获取为空 ok");
            IsGotCloud = false;
        }
        else
        {
            Debug.Log("自身云数据获取成功 ok=" + reqData.text);
            IsGotCloud = true;
        }

        // The callback runs before IsDataSending is cleared, so inside it the flag still reads
        // true.
        if (OnReqDone != null)
        {
            OnReqDone(reqData);
        }
        //发送完成，可以继续发送
        IsDataSending = false;
    }
}
