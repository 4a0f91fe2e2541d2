/*
 * Groups the posters of one poster set and chooses which of them to pop up. CreateData parses a
 * dash-separated order string into AllPosterItems through SmartPosterItemData.QueryPosterID.
 * UpdateValidItems then refills ValidPosterItems from that list, optionally skipping posters that
 * SmartPosterItem.HasPosterBuy reports as bought, and stops once PopupMaxCount posters are chosen.
 * Both lists start empty, so UpdateValidItems picks nothing until an order has been parsed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 智能海报数据
/// </summary>
[System.Serializable]
public class SmartPosterSetData
{
    public SmartPosterSetIDs PosterSetID;

    /// <summary>
    /// 弹出窗口个数，默认1个窗口
    /// </summary>
    public int PopupMaxCount = 1;

    public SmartPosterSetData()
    {
        // A new object has null auto-properties, so both checks pass and the two lists always
        // start empty and non-null.
        if (AllPosterItems == null)
        {
            AllPosterItems = new List<SmartPosterItemIDs>();
        }
        if (ValidPosterItems == null)
        {
            ValidPosterItems = new List<SmartPosterItemIDs>();
        }
    }

    /// <summary>
    /// 包含全部活动海报内容
    /// </summary>
    /// <value>The all poster items.</value>
    public List<SmartPosterItemIDs> AllPosterItems { get; set; }

    /// <summary>
    /// 有效海报装及规则
    /// </summary>
    /// <value>The valid poster items.</value>
    public List<SmartPosterItemIDs> ValidPosterItems { get; set; }

    /// <summary>
    /// 强制必须选择海报
    /// 看到任意内容结束
    /// </summary>
    /// <value><c>true</c> if this instance force pay; otherwise, <c>false</c>.</value>
    public bool ForcePay { get; set; }

    /// <summary>
    /// 生成具有海报内容集合
    /// </summary>
    /// <returns>The data.</returns>
    /// <param name="sid">Sid.</param>
    public static SmartPosterSetData CreateData(SmartPosterSetIDs sid, string order, bool forcePay = false)
    {
        SmartPosterSetData localData = new SmartPosterSetData();

        localData.PosterSetID = sid;
        localData.ForcePay = forcePay;

        // When the order counts as empty, the set keeps the empty list from the constructor.
        if(order.IsEmptyString()){
            return localData;
        }
        
        List<SmartPosterItemIDs> allPosters = new List<SmartPosterItemIDs>();
        // For "2-x-12" the split yields three parts. "x" maps to PayIDNone_Invalid and is skipped,
        // leaving PayID4_Diamod4350 then PayID18_Senior. Repeated entries are kept.
        string[] arrOrder = order.Split('-');
        for (int i = 0; i < arrOrder.Length; i++)
        {
            SmartPosterItemIDs pid = SmartPosterItemData.QueryPosterID(arrOrder[i]);
            if (pid == SmartPosterItemIDs.PayIDNone_Invalid)
            {
                continue;
            }
            allPosters.Add(pid);
        }

        localData.AllPosterItems = allPosters;

        return localData;
    }

    /// <summary>
    /// 依据运行状态筛选弹出LoopItem
    /// </summary>
    /// <param name="checkBuyHistory">If set to <c>true</c> check buy history.</param>
    public void UpdateValidItems(bool checkBuyHistory)
    {
        // ValidPosterItems is rebuilt from scratch on each call.
        ValidPosterItems.Clear();

        //对可选列出进行乱序操作,顺序随机化
        List<SmartPosterItemIDs> arrTempItems = new List<SmartPosterItemIDs>();
        //对首个海报特殊处理，不参与随机化
        if (AllPosterItems.Count > 0 && SmartPosterItem.HasPosterBuy(AllPosterItems[0]))
        {
            // Reached only when the first poster has already been bought: every poster, that one
            // included, is inserted at a random index of the growing list. Otherwise arrTempItems
            // is AllPosterItems itself and is read in configured order.
            foreach (SmartPosterItemIDs pitem in AllPosterItems)
            {
                int index = UnityEngine.Random.Range(0,arrTempItems.Count);
                arrTempItems.Insert(index, pitem);
            }
        }
        else
        {
            arrTempItems = AllPosterItems;
        }

        foreach (SmartPosterItemIDs pItem in arrTempItems)
        {
            //已购买跳过超过本次弹出窗口
            if (checkBuyHistory && SmartPosterItem.HasPosterBuy(pItem))
            {
                continue;
            }

            ValidPosterItems.Add(pItem);
            // The check follows the Add. With PopupMaxCount 1, history checked and order A, B
            // where A is bought, only B is chosen. A PopupMaxCount of 0 or less still lets one
            // poster through.
            if (ValidPosterItems.Count >= PopupMaxCount)
            {
                break;
            }
        }
    }

    public override string ToString()
    {
        string strLog = "PosterSetID=" + PosterSetID;
        return strLog;
    }
}
