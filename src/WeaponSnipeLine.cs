/*
 * Draws an aiming line from a start transform and defines two small serializable records.
 * WeaponSnipeLine loads and parents a line prefab once in Start, then each Update toggles its
 * LineRenderer from IsLineEnable and stretches it 50 units along the start point's forward axis.
 * AnalyseDataArchive round-trips an ID and count through SimpleJSON nodes, and DailogueItemData
 * joins an ID, content and speaker data into display text.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class WeaponSnipeLine : MonoBehaviour {
    [Tooltip("狙击线起始位置")]
    public Transform snipeLinePointStart;
    [Tooltip("狙击线Prefab名")]
    public string prebNameSnipeLine = "Widgets/Prefab_Efx_LaserLine";

    public GameObject GoPrefabSnipeLine { get; set; }
    public GameObject GoSnipeLine { get; set; }
    public LineRenderer SnipeLineRenderer { get; set; }
    public bool IsLineEnable { get; set; }

    void Awake()
    {
        IsLineEnable = true;
    }
    // Use this for initialization
    void Start()
    {
        if (snipeLinePointStart == null) {
            return;
        }
        GoPrefabSnipeLine = Resources.Load(prebNameSnipeLine) as GameObject; 
        GoSnipeLine = Instantiate(GoPrefabSnipeLine) as GameObject;
        snipeLinePointStart.AddChildToTarget(GoSnipeLine.transform, true);
        SnipeLineRenderer = GoSnipeLine.GetComponent<LineRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (snipeLinePointStart == null) {
            return;
        }
        var sl=SnipeLineRenderer;
        // The renderer is switched every frame, so changing IsLineEnable shows or hides the line
        // on the next Update.
        sl.enabled = IsLineEnable;

        if (!IsLineEnable) {
            return;
        } 

        var point1 = snipeLinePointStart;
        var point1_Pos = point1.transform.position;
        // For example, a start point at (0,1,0) facing +Z gives an end point at (0,1,50).
        var point2_Pos = point1_Pos + point1.transform.forward * 50f;

        sl.SetPosition(0, point1_Pos);
        sl.SetPosition(1, point2_Pos);
    }
}




[System.Serializable]
public class AnalyseDataArchive
{
    public string ID = string.Empty;
    public int Count = 0;

    public SimpleJSON.JSONNode JsonNode()
    {
        var node = new SimpleJSON.JSONClass();
        node["ID"] = ID;
        // Count is written as a string and ParseData reads it back with AsInt, so 5 round-trips as
        // "5" to 5.
        node["Count"] = Count.ToString();

        return node;
    }

    public void ParseData(SimpleJSON.JSONNode node)
    {
        ID = node["ID"].Value;
        Count = node["Count"].AsInt;
    }

    public override string ToString()
    {
        var s = "ID=" + ID + " Count=" + Count;
        return s;
    }

    public void CreateArchive(string eventID,int eventCount)
    {
        ID = eventID;
        Count = eventCount;
    }
}



[System.Serializable]
public class DailogueItemData {

    /// <summary>
    /// 句子索引ID
    /// </summary>
    public string ID = string.Empty;
    /// <summary>
    /// 说话内容
    /// </summary>
    public string Content = string.Empty;

	/// <summary>
    /// 讲话者数据
    /// </summary>
    public SpeakerData speakerData;
	
	
	public override string ToString()
    {
        // Speaker text follows Content directly, with no separator.
        var s = "ID=" + ID + " Content=" + Content + 
            speakerData.ToString();
        
        return s;
    }
}
