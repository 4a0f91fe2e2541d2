/*
 * Base class for the shop category views. Each view shows or hides its list of active objects as a
 * group and resolves EntryController from goEntryRoot in Awake. The shown subclasses call the base
 * Awake or EnterShow first and then do their own refresh.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商店分类基类
/// </summary>
public class ShopCategoryBase : MonoBehaviour
{
    /// <summary>
    /// 商城入口点
    /// </summary>
    public GameObject goEntryRoot;
    /// <summary>
    /// 界面激活元素组
    /// </summary>
    public List<GameObject> goActiveItems = new List<GameObject>();

    public EntryUIController EntryController { get; set; }

    #region Event Function for Unity

    public virtual void Awake()
    {
        EntryController = goEntryRoot.GetComponent<EntryUIController>();
    }

    #endregion

    #region Public Functions

    public virtual void EnterShow()
    {
        foreach (GameObject go in goActiveItems) {
            go.SetActive(true);
        }
    }

    public virtual void Hide()
    {
        foreach (GameObject go in goActiveItems) {
            go.SetActive(false);
        }
    }

    #endregion

}
