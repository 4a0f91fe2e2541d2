/*
 * Keeps a single GameObject alive across scene loads as a global singleton, and later copies
 * destroy their whole GameObject in Awake.
 */
using UnityEngine;

public class GlobalComponent : MonoBehaviour
{
    //单例
    private static GlobalComponent _instance = null;
    public static GlobalComponent Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // Comparing with this keeps the registered instance from ever destroying its own
        // GameObject.
        if (_instance != null && _instance != this)
        {
            Debug.Log("跳过二次实例化！GlobalComponent");
            Destroy(this.gameObject);
            return;
        }

        Debug.Log("实例化 GlobalComponent");
        _instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
