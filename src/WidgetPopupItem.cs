/*
 * Base popup entry that shows itself for a set time and then hides. Show marks it live, activates
 * it, lets the subclass refresh and attaches a TriggerTimer through ExtensionHelper whose callback
 * calls Hide; Hide marks it expired, deactivates it and notifies the owner through OnItemShowDone,
 * and WidgetPopupList reuses such expired entries.
 */
using UnityEngine;
using DG.Tweening;

public class WidgetPopupItem : WidgetBase {
    public delegate void ActionDelegate(WidgetPopupItem item);
    public ActionDelegate OnItemShowDone = null;
    public bool IsExpired {
        get;
        set; 
    }
    public PopupItemData ItemData {
        get;
        set;
    }

    // Use this for initialization
    void Awake() {
    }

    // Use this for initialization
    void Start() {
    }

    void OnDestroy() {
    }

    // Update is called once per frame
    void Update() {
    }

    public virtual void RefreshItem() {

    }

    public void Show() {
        // The default lifetime is 4 seconds.
        Show(4f);
    }

    public void Show(float dureTime) {
        IsExpired = false;
        this.gameObject.SetActive(true);

        this.RefreshItem();
        TriggerTimer tt = ExtensionHelper.AddTimer(this.gameObject, dureTime);
        tt.OnTriggerDone = new TriggerTimer.TriggerDelegate(OnTriggerDone);
        tt.RunTrigger();
    }

    public void Hide() {
        IsExpired = true;
        this.gameObject.SetActive(false);

        if (OnItemShowDone != null) {
            OnItemShowDone(this);
        }
    }

    void OnTriggerDone(GameObject goPrefab, GameObject go) {
        Hide();
    }
}
