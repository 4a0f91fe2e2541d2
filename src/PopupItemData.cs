/*
 * Carries one item ID for a popup, empty until set; ToString prints it for logging.
 */
using System;
using UnityEngine;
using SimpleJSON;
using DG.Tweening;

[System.Serializable]
public class PopupItemData
{
	public string ItemID = string.Empty;
	
	public PopupItemData()
	{
	}
	
	public override string ToString ()
    {
        string msg = " ItemID=" + ItemID;
        return msg;
    }
}
