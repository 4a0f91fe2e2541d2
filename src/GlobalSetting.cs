/*
 * Holds build and debug switches set in the inspector. The first instance to wake resets the
 * editor-only switches to release values and copies demoMode into DataCenter.
 */
using UnityEngine;

public class GlobalSetting : MonoBehaviour
{
    [Tooltip("版本是否使用本机数据进行 签到 等对时判断。默认false，使用网络数据对时。!!注意:!! 此参数在打包逻辑下*也有效*")]
    public bool CheckByPhoneTime = false;
    [Tooltip("版本是否使用UTC时区进行 签到 等对时判断。默认false，使用当地时区对时。!!注意:!! 此参数在打包逻辑下*也有效*")]
    public bool IsTimeZoneUTC = false;
    [Tooltip("是否测试最后一枪效果，此参数只有编辑器下有效，打包时默认不测试最后一枪特效")]
    public bool IsTestBulletTime = false;
    [Tooltip("版本是否为无计费裸包，!!注意:!! 此参数在打包逻辑下*也有效*")]
    public bool demoMode = true;

    [Tooltip("是否解锁所有关卡，此参数只有编辑器下有效，打包时默认不解锁所有关卡")]
    public bool IsUnlockLevelMap = true;
    [Tooltip("是否玩家过关强制获得三星，此参数只有编辑器下有效，打包时默认不强制")]
    public bool IsForceFullStar = true;
    [Tooltip("玩家过关经验值翻倍倍数，此参数只有编辑器下有效，打包时默认倍数为1")]
    public int AddExpToRole = 1;


    //单例
    private static GlobalSetting _instance = null;
    public static GlobalSetting Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // A later instance returns early, so its fields are neither reset nor pushed to
        // DataCenter.
        if (_instance != null)
        {
            Debug.Log("跳过二次实例化！GlobalSetting");
            return;
        }

        Debug.Log("实例化 GlobalSetting");
        _instance = this;

        //此处对编辑器参数重置
        IsTestBulletTime = false;
        IsUnlockLevelMap = false;
        IsForceFullStar = false;
        AddExpToRole = 1;

        //设定到数据中心
        SettingToDataCenter();
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// 设定到数据中心
    /// </summary>
    private void SettingToDataCenter()
    {
        // Only demoMode is copied, and later changes to the field do not reach DataCenter.
        DataCenter.DemoMode = demoMode;
    }

}
