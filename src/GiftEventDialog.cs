/*
 * Records a contact number into the player's RoleData. EnterShow activates the dialog and sets the
 * prompt text from the gift-event mode that DataCenter reports. The OK handler writes the typed
 * value to the matching field and hides the dialog.
 */
using UnityEngine;

public class GiftEventDialog : MonoBehaviour {

    public UIInput numInput;
    public UILabel holdLabel;
    public GameObject goOkBtn;
    public GameObject goCancelBtn;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(goOkBtn).onClick += OnOkBtnClicked;
        UIEventListener.Get(goCancelBtn).onClick += OnCancelBtnClicked;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void EnterShow()
    {
        this.gameObject.SetActive(true);

        if (DataCenter.IsGiftEventQQ())
        {
            holdLabel.text = "这里输入你的QQ号码进行登记";
        }
        else if (DataCenter.IsGiftEventPhone())
        {
            holdLabel.text = "这里输入你的手机号码进行登记";
        }
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
    void OnOkBtnClicked(GameObject go)
    {
        // An empty input keeps the dialog open and writes nothing, so cancel is the only way to
        // close it without text.
        if (string.IsNullOrEmpty(numInput.value))
        {
            return;
        }

        Debug.Log("输入玩家信息=" + numInput.value+" qq="+DataCenter.IsGiftEventQQ()+" phone="+DataCenter.IsGiftEventPhone());
        // These two checks are independent, so if both modes report true the same value is stored
        // in both QQ and Phone.
        if (DataCenter.IsGiftEventQQ())
        {
            DataCenter.instance.PlayerArchive.RoleData.QQ = numInput.value;
        }
        if (DataCenter.IsGiftEventPhone())
        {
            DataCenter.instance.PlayerArchive.RoleData.Phone = numInput.value;
        }

        this.gameObject.SetActive(false);
    }
    void OnCancelBtnClicked(GameObject go)
    {
        this.gameObject.SetActive(false);
    }
}
