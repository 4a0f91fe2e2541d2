/*
 * Holds the game's configuration tables, the current player archive and a set of
 * change-notification delegates behind one lazily created shared instance. Loading goes through
 * LoadData, which has the archive loader load data, checks the phone's day against network time,
 * repairs broken weapon slots and then fires every notification so listeners refresh. Lookup
 * methods read the dictionaries and usually log when a key is missing. The Add, Cost and Buy
 * methods edit the player archive and then raise the notification that matches what changed. Many
 * members read playerArchive directly, so an archive must be assigned first, and saving is refused
 * until data has loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

public class DataCenter
{
    /// <summary>
    /// Backing field for the shared instance; it stays null until the instance getter first runs.
    /// </summary>
    private static DataCenter _instance;

    /// <summary>
    /// Creates the DataCenter on first read and returns that same object on every later read; the
    /// static gift helpers reach player data through this getter.
    /// </summary>
    public static DataCenter instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new DataCenter();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Used by LoadData to load, by SaveArchive and SaveArchiveBackup to write local archives, and
    /// by GetPayData to get the pay SDK name that selects a pay table.
    /// </summary>
    private DataArchiveLoader archiveLoader = new DataArchiveLoader();
    public DataArchiveLoader ArchiveLoader { get { return archiveLoader; } }

	/// <summary>
	/// Compared as a string by the three operator checks below; only "1", "2" and "3" match any of
	/// them.
	/// </summary>
	public static string operatorType = "1";

	// 软件版本
	public static int versionCode = 100;
    public static string channelALL = "ALL";
	public static string channelID = string.Empty;
	public static int fpsUI = 40;
	public static int fpsBattle = 60;
    public static bool tutorialEnable = true;
    public static PanelStack defaultEntry = PanelStack.Login;
	public static int aidHpPlus = 400;
	public static float opSenBaseInches = 4.656448f;

    public static int endlessUnlockLevel = 20;
	public static int giftEventDestLevel = 5;
    public static int unchartedUnlockLevel = 10;

    /// <summary>
    /// Runtime flags and counters without an initializer start at false or zero.
    /// </summary>
    public static bool comboKillWithEnemyType;
    public static int mercUnlock1;
    public static bool triggerFromContinue;
    public static int dungeronStartRound;
    public static bool dungeronPassed;
    public static int mercTutorialStep = 28;
    public static int mercUnlock2 = 10;
    public static int mercUnlock3 = 20;
    public static PanelStack prevMainPanelStack = PanelStack.Login;
    public static int PosterIntervalTime = 300;
    public static int DailyTipDays = 7;
    public static int UnchartedFreeTimes = 3;

    public static bool DemoMode { get; set; }
	public static bool IsChannelSP { get; set; }
	public static float Density { get; set; }
	public static int DensityDPI { get; set; }
	public static int WidthPixels { get; set; }
	public static int HeightPixels { get; set; }
	public static int RealSizeX { get; set; }
	public static int RealSizeY { get; set; }
	public static float XDPI { get; set; }
	public static float YDPI { get; set; }
	public static float ScreenInches { get; set; }

	/// <summary>
	/// Each operator check is a plain string equality on operatorType, so at most one of the three
	/// is true; any other value makes all three false.
	/// </summary>
	public static bool IsOperatorMoblie()
	{
		return operatorType == "1";
	}

	public static bool IsOperatorUnicom()
	{
		return operatorType == "2";
	}

	public static bool IsOperatorTelecom()
	{
		return operatorType == "3";
	}

	/// <summary>
	/// GetGiftEvent returns GiftEventNone unconditionally as written, so this method returns false,
	/// and so do IsGiftEventQQ and IsGiftEventPhone.
	/// </summary>
	public static bool HasGiftEvent()
	{
		GiftEventTypes giftEvent = GetGiftEvent();
		if(giftEvent == GiftEventTypes.GiftEventQQ || giftEvent == GiftEventTypes.GiftEventPhone)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks whether the contact field on RoleData that the active gift event needs is still
	/// empty. With GiftEventNone the switch takes the default branch and the result stays false.
	/// The two event branches read through instance.PlayerArchive, so they need a loaded archive.
	/// </summary>
	public static bool IsGiftNumEmpty(){
		bool empty = false;
		switch (GetGiftEvent ()) {
		case GiftEventTypes.GiftEventQQ:
			if (ExtensionHelper.IsEmptyString( instance.PlayerArchive.RoleData.QQ)) {
				empty = true;
			}
			break;
		case GiftEventTypes.GiftEventPhone:
			if (ExtensionHelper.IsEmptyString (instance.PlayerArchive.RoleData.Phone)) {
				empty = true;
			}
			break;
		default:
			break;
		}
		
		return empty;
	
	}

	public static bool IsGiftEventQQ()
	{
		GiftEventTypes giftEvent = GetGiftEvent();
		if(giftEvent == GiftEventTypes.GiftEventQQ)
		{
			return true;
		}
		return false;
	}

	public static bool IsGiftEventPhone()
	{
		GiftEventTypes giftEvent = GetGiftEvent();
		if(giftEvent == GiftEventTypes.GiftEventPhone)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The gift helpers above all route through this single method; the local variable is returned
	/// unchanged.
	/// </summary>
	public static GiftEventTypes GetGiftEvent()
	{
		GiftEventTypes type = GiftEventTypes.GiftEventNone;
		return type;
	}

    #region 直接返回数据

	/// <summary>
	/// 是否已经加载数据
	/// </summary>
	public bool dataLoaded;

    /// <summary>
    /// 可更换时间为true
    /// </summary>
    public static bool changeNetDay = false;

    /// <summary>
    /// Setting these flags raises no notification by itself; ChangeConvergeFire and ChangeTeamNew
    /// must be called separately for listeners to react.
    /// </summary>
    public bool IsConvergeFire {
        get;
        set;
    }

    public bool TeamNewEquipUpEnable {
        get;
        set;
    }
    public bool TeamNewMercUpEnable {
        get;
        set;
    }

    /// <summary>
    /// Starts as the enum's default value. SaveDefaultLevelNormal, SaveDefaultDungeon and
    /// SaveDefaultLevelUncharted set it, and GetDefaultLevelData branches on it.
    /// </summary>
    private BattleGameModes gameMode;

    /// <summary>
    /// The three mode checks compare against GameMode, which holds one value, so at most one of
    /// them returns true.
    /// </summary>
    public bool IsGateMode()
    {
        if (GameMode == BattleGameModes.Normal)
        {
            return true;
        }
        return false;
    }

    public bool IsDungeonMode()
    {
        if (GameMode == BattleGameModes.Dungeon)
        {
            return true;
        }
        return false;
    }

    public bool IsUnchartedMode()
    {
        if (GameMode == BattleGameModes.Uncharted)
        {
            return true;
        }
        return false;
    }

    public BattleGameModes GameMode
    {
        get
        {
            return gameMode;
        }
        set
        {
            gameMode = value;
        }
    }
    #endregion 直接返回数据

    #region 时间处理
    /// <summary>
    /// Whole seconds from the start of 1970 to PhoneTime. Both values are built in the same time
    /// kind, so the subtraction does not mix UTC and local time. The double result is truncated to
    /// int, which limits the range to about 68 years past the base.
    /// </summary>
    public static int SecondsSince()
    {
        DateTime dt = CreateDateTime(1970);
        return ((int)(PhoneTime() - dt).TotalSeconds);
    }

    /// <summary>
    /// Returns the start of the given year in UTC or local time, depending on GlobalSetting. It
    /// provides the 1970 base for SecondsSince and the 1900 NTP base.
    /// </summary>
    public static DateTime CreateDateTime(int year)
    {
        return CreateKindDateTime(year, 1, 1, 0, 0, 0);
    }

    /// <summary>
    /// Builds the value as UTC, then converts it with ToLocalTime when the global setting does not
    /// ask for UTC. This keeps it in the same kind as PhoneTime, so differences and date
    /// comparisons between the two line up.
    /// </summary>
    private static DateTime CreateKindDateTime(int year, int month, int day, int hour, int minute, int second)
    {
        DateTime dt = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
        if (GlobalSetting.Instance.IsTimeZoneUTC)
        {
            return dt;
        }
        else
        {
            return dt.ToLocalTime();
        }
    }

    /// <summary>
    /// Returns the current clock in the same kind as CreateKindDateTime: UtcNow when IsTimeZoneUTC
    /// is set, local Now otherwise. Every time comparison in this class uses it.
    /// </summary>
    public static DateTime PhoneTime()
    {
        if (GlobalSetting.Instance.IsTimeZoneUTC)
        {
            return DateTime.UtcNow;
        }
        else
        {
            return DateTime.Now;
        }
        
    }

	/// <summary>
	/// Wraps CheckNetTimeImpl with logging. The middle log reads PhoneCachedNetTime, which goes
	/// through PlayerArchive.RoleData, so an archive must already be assigned.
	/// </summary>
	public bool CheckNetTime()
	{        
		Debug.Log("网络对时！+");

		bool ret = CheckNetTimeImpl();

		Debug.Log("本机时间=" + DateTime.UtcNow.Date + " 服务器时间=" + PhoneCachedNetTime.Date);

		Debug.Log("网络对时！-");

		return ret;
	}

	/// <summary>
	/// Returns whether the phone's day matches a trusted day. It returns true at once in three
	/// cases: GlobalSetting trusts the phone clock (phone time is then copied into the cache),
	/// changeNetDay is set, or today's date already equals the cached date. So the network is
	/// queried only after the day has moved. Otherwise it asks NTP with a 500 ms timeout and
	/// returns false on failure or on a date mismatch.
	/// </summary>
	private bool CheckNetTimeImpl()
	{
		if(GlobalSetting.Instance.CheckByPhoneTime)
		{
			PhoneCachedNetTime = PhoneTime ();
			return true;
		}
        if (changeNetDay)
        {
            return true;
        }
		// 当前本机时间为unix时间
		DateTime phoneTime = PhoneTime ();
		DateTime cachedTime = PhoneCachedNetTime;
		if(phoneTime.Date == cachedTime.Date)
		{
			return true;
		}
        
		// 获取网络时间
        DateTime netTime;
		// On failure the cached time is left untouched and false is returned, so a later call
		// queries the network again.
		bool success = TryGetNetworkTime(500, out netTime);
		if(!success)
		{
			return false;
		}
		// The network result is cached before the comparison. When the dates differ, the next call
		// still sees a mismatch and queries again. After a match, later calls on the same day
		// return early without a query.
		PhoneCachedNetTime = netTime;

		cachedTime = netTime;
		if(phoneTime.Date == cachedTime.Date)
		{
            return true;
		}
        return false;
	}

	#region 通过网络获取当前时间。
	/// <summary>  
	/// 通过网络获取当前时间。  
	/// </summary>  
	/// <returns></returns>  
	private static bool TryGetNetworkTime(int checkTimeOut, out DateTime outTime)
	{
		if(TryGetNetworkTime("cn.pool.ntp.org", checkTimeOut, out outTime))
		{
			return true;
		}
        if (TryGetNetworkTime("asia.pool.ntp.org", checkTimeOut, out outTime))
		{
			return true;
		}
		if(TryGetNetworkTime("pool.ntp.org", checkTimeOut, out outTime))
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// Sends one 48-byte NTP request over UDP port 123 to the first resolved address and reads the
    /// 48-byte reply into the same buffer. Any exception, including a DNS failure or a receive
    /// timeout, is caught and logged, then reported as false with outTime set to PhoneTime.
    /// </summary>
    private static bool TryGetNetworkTime(string ntpServer, int checkTimeOut, out DateTime outTime)  
    {  
        try
		{
	        byte[] ntpData = new byte[48]; //没有数据，实际数据量是48个长度  
	        // Only the first byte carries the request header; the rest of the request stays zero.
	        ntpData[0] = 0x1B;
	          
	        IPAddress[] addresses = Dns.GetHostEntry(ntpServer).AddressList;  
	          
	        // Only the first address returned by DNS is tried, and it is used with an IPv4 socket.
	        IPEndPoint ipEndPoint = new IPEndPoint(addresses[0], 123);  
	          
	        Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);  
	        socket.Connect(ipEndPoint);
	          
	        //设置发送机制和数据，和接收数据超时  
	        socket.ReceiveTimeout = checkTimeOut;  
	        socket.Send(ntpData);  
	        socket.Receive(ntpData);  
	        socket.Close();  
	          
	        // 获得握手时间和当地时间偏移小时  
	        ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];  
	        ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];  
	          
	        // Converts to milliseconds: the seconds times 1000, plus the fraction rescaled from
	        // 2^32 units to 1000. Example: intPart 2 and fractPart 0x80000000 give 2000 + 500 =
	        // 2500 ms.
	        ulong milliseconds = (intPart * 1000 + (fractPart * 1000) / 0x100000000L);  
	        
			// NTP seconds count from 1900, so the milliseconds are added to that base. The base is
			// built in the same kind as PhoneTime, so the date comparison in CheckNetTimeImpl
			// compares like with like.
			DateTime baseTime = CreateDateTime (1900);
			DateTime networkDateTime = baseTime.AddMilliseconds ((long)milliseconds);  

	  		outTime = networkDateTime;
			Debug.Log ("网络时间获取完成！ntpServer=" + ntpServer + " 网络时间=" + outTime.ToString());
	        return true;
		}
		catch(SocketException socketException)
		{
			Debug.Log("网络时间获取Socket异常！ntpServer=" + ntpServer + " code=" + socketException.ErrorCode + " msg=" + socketException.ToString ());
	  		outTime = PhoneTime ();
			return false;
		}
		catch(Exception exception)
		{
			Debug.Log("网络时间获取异常！ntpServer=" + ntpServer + " msg=" + exception.ToString ());
	  		outTime = PhoneTime ();
			return false;
		}
    }  
    #endregion
    #endregion 时间处理

    #region 队伍各个数据

    #region 配置数据
    /// <summary>
    /// Configuration tables keyed by string IDs. The public getters return the live dictionaries,
    /// so whatever fills or edits them changes what every lookup here sees.
    /// </summary>
    private Dictionary<string, PropData> propDatas = new Dictionary<string, PropData>();
    private Dictionary<string, RandomBoxData> randomBoxDatas = new Dictionary<string, RandomBoxData>();

    private Dictionary<string, LevelData> levelDatas = new Dictionary<string, LevelData>();

    private Dictionary<string, MercData> mercDatas = new Dictionary<string, MercData>();
    private Dictionary<string, MercSkillData> mercSkillDatas = new Dictionary<string, MercSkillData>();
    
    private Dictionary<string, WeaponData> weaponDatas = new Dictionary<string, WeaponData>();
    private Dictionary<string, WeaponStarData> weaponStarDatas = new Dictionary<string, WeaponStarData>();
    private Dictionary<string, WeaponStarUpPriceData> weaponStarUpPriceDatas = new Dictionary<string, WeaponStarUpPriceData>();
    private Dictionary<string, ShopWeaponData> shopWeaponDatas = new Dictionary<string, ShopWeaponData>();
    private Dictionary<string, WeaponFragmentData> weaponFragmentDatas = new Dictionary<string, WeaponFragmentData>();
    private Dictionary<string, EquipData> equipDatas = new Dictionary<string, EquipData>();

	private Dictionary<string, EnemySkinData> enemySkinDatas = new Dictionary<string, EnemySkinData>();
    private Dictionary<string, PlayerSkinData> playerSkinDatas = new Dictionary<string, PlayerSkinData>();

	/// <summary>
	/// Role attributes are keyed by role level rather than by an ID string; GetDefaultRoleData
	/// looks them up with RoleData.RoleLevel.
	/// </summary>
	private Dictionary<int, RoleData> roleDatas = new Dictionary<int, RoleData>();
	public Dictionary<string, PropData> PropDatas{ get { return propDatas; } }
    public Dictionary<string, RandomBoxData> RandomBoxDatas { get { return randomBoxDatas; } }
    public Dictionary<string, LevelData> LevelDatas{ get { return levelDatas; } }
	public Dictionary<string, MercData> MercDatas{ get { return mercDatas; } }
	public Dictionary<string, MercSkillData> MercSkillDatas{ get { return mercSkillDatas; } }
	public Dictionary<string, WeaponData> WeaponDatas{ get { return weaponDatas; } }
	public Dictionary<string, WeaponStarData> WeaponStarDatas{ get { return weaponStarDatas; } }
	public Dictionary<string, WeaponStarUpPriceData> WeaponStarUpPriceDatas{ get { return weaponStarUpPriceDatas; } }
	public Dictionary<string, ShopWeaponData> ShopWeaponDatas{ get { return shopWeaponDatas; } }
	public Dictionary<string, WeaponFragmentData> WeaponFragmentDatas { get { return weaponFragmentDatas; } }
    public Dictionary<string, EquipData> EquipDatas { get { return equipDatas; } }
	public Dictionary<string, EnemySkinData> EnemySkinDatas{ get { return enemySkinDatas; } }
	public Dictionary<string, PlayerSkinData> PlayerSkinDatas{ get { return playerSkinDatas; } }
    public Dictionary<int, RoleData> RoleDatas { get { return roleDatas; } }

    private Dictionary<string, PackData> packDatas = new Dictionary<string, PackData>();
    private Dictionary<string, TaskData> taskDatas = new Dictionary<string, TaskData>();

    public Dictionary<string, PackData> PackDatas { get { return packDatas; } }
    public Dictionary<string, TaskData> TaskDatas { get { return taskDatas; } }
    #endregion

    #region 新手引导数据

    /// <summary>
    /// Built with TutorialKeyComparer, so keys match by that comparer's equality and hash rather
    /// than by reference.
    /// </summary>
    private Dictionary<TutorialKey, TutorialData> tutorialDatas = new Dictionary<TutorialKey, TutorialData>(new TutorialKeyComparer());
    public Dictionary<TutorialKey, TutorialData> TutorialDatas { get { return tutorialDatas; } }

    /// <summary>
    /// Reads playerArchive directly, so an archive must be assigned. An unknown key logs a warning
    /// and yields null.
    /// </summary>
    public TutorialData GetDefaultTutorialData()
    {
        return GetTutorialData(playerArchive.CurrentTutorialKey);
    }

    /// <summary>
    /// Returns null for an unknown key. showLog only controls the warning, so callers that are
    /// probing for existence pass false.
    /// </summary>
    public TutorialData GetTutorialData(TutorialKey tutorialKey, bool showLog = true)
    {
        TutorialData data = null;
        if (!TutorialDatas.TryGetValue(tutorialKey, out data) && showLog)
        {
            Debug.LogWarning("未检索到新手引导数据！" + tutorialKey.ToString());
        }
        return data;
    }

    /// <summary>
    /// Probes without logging; true means a tutorial step is configured for the archive's current
    /// tutorial key.
    /// </summary>
    public bool HasTutorialNext()
    {
        TutorialData next = GetTutorialData(this.PlayerArchive.CurrentTutorialKey, false);
        if(next != null)
        {
            return true;
        }
        return false;
    }
    #endregion 新手引导数据

    #region 计数奖励数据

    /// <summary>
    /// Built with DailyKeyComparer so lookups match keys by that comparer's rules.
    /// </summary>
    private Dictionary<DailyKey, DailyData> dailyDatas = new Dictionary<DailyKey, DailyData>(new DailyKeyComparer());
    public Dictionary<DailyKey, DailyData> DailyDatas { get { return dailyDatas; } }

    /// <summary>
    /// Builds a new dictionary with the same comparer, holding only the entries whose own
    /// dataKey.Week equals week. The entries themselves are shared with DailyDatas. A week with no
    /// entries gives an empty dictionary rather than null.
    /// </summary>
    public Dictionary<DailyKey, DailyData> GetDailyWeekDatas(int week)
    {
        Dictionary<DailyKey, DailyData> datas = new Dictionary<DailyKey, DailyData>(new DailyKeyComparer());
        foreach(DailyKey key in DailyDatas.Keys)
        {
            DailyData data = dailyDatas [key];
            if (week == data.dataKey.Week)
            {
                datas.Add(data.dataKey, data);
            }
        }
        return datas;
    }

    public DailyData GetDailyData(DailyKey dataKey)
    {
        DailyData data = null;
        if (!DailyDatas.TryGetValue(dataKey, out data))
        {
            Debug.Log("未检索到奖励数据！" + dataKey.ToString());
        }
        return data;
    }

    #endregion 计数奖励数据


    #region 兑换码数据

    private Dictionary<string, RedeemData> redeemDatas = new Dictionary<string, RedeemData>();
    public Dictionary<string, RedeemData> RedeemDatas { get { return redeemDatas; } }

    /// <summary>
    /// Exact match on the code string. An unknown code logs and returns null.
    /// </summary>
    public RedeemData GetRedeemData(string code)
    {
        RedeemData data = null;
        if (!RedeemDatas.TryGetValue(code, out data))
        {
            Debug.Log("未检索到兑换码数据！" + code);
        }
        return data;
    }

    #endregion 兑换码数据

    #region 剧情对话框数据

    private Dictionary<string, DailogueData> dailogueDatas = new Dictionary<string, DailogueData>();
    public Dictionary<string, DailogueData> DailogueDatas { get { return dailogueDatas; } }

    private Dictionary<string, SpeakerData> speakerDatas = new Dictionary<string, SpeakerData>();
    public Dictionary<string, SpeakerData> SpeakerDatas { get { return speakerDatas; } }

    /// <summary>
    /// Missing dialogue and speaker entries log at error level, while most other lookups here only
    /// warn.
    /// </summary>
    public DailogueData GetDailogueData(string levelID)
    {
        DailogueData data = null;
        if (!DailogueDatas.TryGetValue(levelID, out data))
        {
            Debug.LogError("未检索到剧情对话框数据！" + levelID);
        }
        return data;
    }

    public SpeakerData GetSpeakerData(string speakerID)
    {
        SpeakerData data = null;
        if (!SpeakerDatas.TryGetValue(speakerID, out data))
        {
            Debug.LogError("未检索到剧情对话框数据！" + speakerID);
        }
        return data;
    }

    #endregion 剧情对话框数据


    #region 付费配置

    /// <summary>
    /// Uses the regular pay SDK name rather than the third-party one.
    /// </summary>
    public PayData GetPayData(string payID)
    {
        return GetPayData(payID, false);
    }

    /// <summary>
    /// Two-level lookup: the SDK name from ArchiveLoader picks an inner table, then payID picks the
    /// entry in it. A missing SDK table logs and returns null. A missing payID returns null without
    /// a log.
    /// </summary>
    public PayData GetPayData(string payID, bool isPrefer3rdPay)
    {
        string paySDKName = string.Empty;
        if(isPrefer3rdPay)
        {
            paySDKName = ArchiveLoader.GetPaySDKName3rd();
        }
        else
        {
            paySDKName = ArchiveLoader.GetPaySDKName();
        }
        PayData data = null;
        Dictionary<string, PayData> temp = null;

        if (!PayDatas.TryGetValue (paySDKName, out temp)) 
        {
            Debug.Log ("获取付费配置错误！未找到配置文件" + paySDKName + "/" + payID);
            return data;
        }

        temp.TryGetValue(payID, out data);
        return data;
    }

    /// <summary>
    /// The outer key is the pay SDK name and the inner key is the pay ID.
    /// </summary>
    private Dictionary<string, Dictionary<string, PayData>> payDatas = new Dictionary<string, Dictionary<string, PayData>>();
    public Dictionary<string, Dictionary<string, PayData>> PayDatas { get { return payDatas; } }

    #endregion 付费配置

    #region 副本数据
    /// <summary>
    /// 副本波数数据
    /// </summary>
    private Dictionary<string, DungeonCountData> dungeonCountDatas = new Dictionary<string, DungeonCountData>();

    /// <summary>
    /// 副本数据
    /// </summary>
    private Dictionary<DungeonKey, DungeonData> dungeonDatas = new Dictionary<DungeonKey, DungeonData>(new DungeonKeyComparer());

    /// <summary>
    /// 副本奖励数据
    /// </summary>
    private Dictionary<DungeonKey, DungeonRewardData> dungeonRewardDatas = new Dictionary<DungeonKey, DungeonRewardData>(new DungeonKeyComparer());

    /// <summary>
    /// 副本奖励数据，旧格式
    /// </summary>
    private Dictionary<string, DungeonRewardList> dungeonRewardLists = new Dictionary<string, DungeonRewardList>();

    public Dictionary<DungeonKey, DungeonData> DungeonDatas { get { return dungeonDatas; } }
    public Dictionary<string, DungeonCountData> DungeonCountDatas { get { return dungeonCountDatas; } }
    public Dictionary<DungeonKey, DungeonRewardData> DungeonRewardDatas { get { return dungeonRewardDatas; } }
    public Dictionary<string, DungeonRewardList> DungeonRewardLists { get { return dungeonRewardLists; } }

    /// <summary>
    /// showLog only controls the warning; a missing dungeon ID yields null either way.
    /// </summary>
    public DungeonCountData GetDungeonCountData(string dungeonID, bool showLog = true)
    {
        DungeonCountData data = null;
        if (!DungeonCountDatas.TryGetValue(dungeonID, out data) && showLog)
        {
            Debug.LogWarning("未检索到副本波数数据！" + dungeonID);
        }
        return data;
    }

    /// <summary>
    /// Uses the dungeonKey stored on RoleData, which SaveDefaultDungeon writes.
    /// </summary>
    public DungeonData GetDefaultDungeonData()
    {
        return GetDungeonData(playerArchive.RoleData.dungeonKey);
    }

    public DungeonData GetDungeonData(DungeonKey dungeonKey, bool showLog = true)
    {
        DungeonData data = null;
        if (!DungeonDatas.TryGetValue(dungeonKey, out data) && showLog)
        {
            Debug.LogWarning("未检索到副本数据！" + dungeonKey.ToString());
        }
        return data;
    }

    public DungeonRewardData GetDungeonRewardData(DungeonKey dungeonKey, bool showLog = true)
    {
        DungeonRewardData data = null;
        if (!DungeonRewardDatas.TryGetValue(dungeonKey, out data) && showLog)
        {
            Debug.LogWarning("未检索到副本奖励数据！" + dungeonKey.ToString());
        }
        return data;
    }

    /// <summary>
    /// Older list format, keyed by the dungeon ID string rather than by DungeonKey.
    /// </summary>
    public DungeonRewardList GetDungeonRewardList(string dungeonID)
    {
        DungeonRewardList data = null;
        if (!DungeonRewardLists.TryGetValue(dungeonID, out data))
        {
            Debug.LogWarning("未检索到副本奖励数据！" + dungeonID);
        }
        return data;
    }
    #endregion 副本数据

    #region 彩票数据

    private List<LotteryData> lotteryDatas = new List<LotteryData>();
    public List<LotteryData> LotteryDatas { get { return lotteryDatas; } }

    private Dictionary<string, JackpotSingleData> jackpotSingleDatas = new Dictionary<string, JackpotSingleData>();
    public Dictionary<string, JackpotSingleData> JackpotSingleDatas { get { return jackpotSingleDatas; } }

    private Dictionary<string, JackpotAdvData> jackpotAdvDatas = new Dictionary<string, JackpotAdvData>();
    public Dictionary<string, JackpotAdvData> JackpotAdvDatas { get { return jackpotAdvDatas; } }

    /// <summary>
    /// Linear scan in which the first entry of the requested type wins; null when no entry has that
    /// type.
    /// </summary>
    public LotteryData GetLotteryData(LotteryTypes lotteryType)
    {
        for (int i = 0; i < LotteryDatas.Count; ++i)
        {
            if (LotteryDatas[i].LotteryType == lotteryType)
            {
                return LotteryDatas[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Picks an index in [0, count) with Unity's integer Random.Range, whose upper bound is
    /// exclusive, then walks the key enumeration to that position. Example: with 4 entries and ran
    /// 2, the third key visited is returned. An empty pool logs and returns null.
    /// </summary>
    public JackpotSingleData GetRandomSingleLotteryData()
    {
        int count = JackpotSingleDatas.Count;
        if(count <= 0)
        {
            Debug.Log("单抽奖池为空错误！");
            return null;
        }
        int ran = UnityEngine.Random.Range(0, count);
        int counter = 0;
        foreach(string id in JackpotSingleDatas.Keys)
        {
            if(ran == counter)
            {
                return JackpotSingleDatas[id];
            }
            counter++;
        }
        Debug.Log("单抽奖池索引错误！" + count + " " + ran);
        return null;
    }

    /// <summary>
    /// Chooses rank 4 or 5 from the player's advanced-draw history, then draws from that rank
    /// through the overload. The first advanced draw (AdvCount 0) always gets rank 5. Otherwise,
    /// AdvCountPotS times PotRate1 marks where the current window starts. Before it, rank 4 is
    /// fixed. Past its last slot, rank 5 is forced. Inside it, rank 5 has a 1-in-PotRate1 chance.
    /// </summary>
    public JackpotAdvData GetRandomAdvLotteryData()
    {
        int rank = 5;
        //未抽过
        int count = this.PlayerArchive.RoleLotteryData.AdvCount;
        if (count == 0)
        {
            rank = 5;
        }
        else
        {
            int sCount = this.PlayerArchive.RoleLotteryData.AdvCountPotS;
            LotteryData lottery = GetLotteryData(LotteryTypes.Advanced);
            int rateCount = lottery.PotRate1;
            // Example: PotRate1 10 and AdvCountPotS 1 give rankHoldCount 10. AdvCount 7 gives rank
            // 4. AdvCount 25 is above 10 + 10 - 1 = 19 and gives rank 5. AdvCount 12 rolls
            // Range(0, 10) and gets rank 5 only on 0.
            int rankHoldCount = sCount * rateCount;
            if (rankHoldCount > count)
            {
                rank = 4;
            }
            else if (rankHoldCount + rateCount - 1 < count)
            {//必出5
                rank = 5;
            }
            else
            {
                int ranS = UnityEngine.Random.Range(0, rateCount); 
                if (ranS == 0)
                {
                    rank = 5;
                }
                else
                {
                    rank = 4;
                }
            }
        }
        return GetRandomAdvLotteryData(rank);
    }

    /// <summary>
    /// Collects every advanced pool entry with the requested Rank and picks one uniformly. If no
    /// entry has that rank, it logs and returns null.
    /// </summary>
    public JackpotAdvData GetRandomAdvLotteryData(int rank)
    {
        List<JackpotAdvData> datas = new List<JackpotAdvData>();
        foreach (string id in JackpotAdvDatas.Keys)
        {
            JackpotAdvData adv = JackpotAdvDatas[id];
            if (adv.Rank == rank)
            {
                datas.Add(adv);
            }
        }
        if(datas.Count == 0)
        {
            Debug.Log("十连抽奖池错误！" + datas.Count + " " + rank); 
            return null;
        }
        int index = UnityEngine.Random.Range(0, datas.Count);
        return datas[index];
    }
    #endregion 彩票数据

    #region VIP数据
    private List<VipData> vipDatas = new List<VipData>();
    public List<VipData> VipDatas { get { return vipDatas; } }

    public MonthCardData MonthCard { get; set; }

    /// <summary>
    /// Looks up the player's VIP level from RoleVipData.
    /// </summary>
    public VipData GetDefaultVipData(){
       return  GetVipData(this.PlayerArchive.RoleVipData.Level);
    }

    /// <summary>
    /// The fast path assumes the list is ordered so that the index equals the level. If that slot's
    /// Level differs, a full scan finds the matching entry, and null comes back when nothing
    /// matches. Example: level 3 checks VipDatas[3] first and scans only if that entry's Level is
    /// not 3.
    /// </summary>
    public VipData GetVipData(int level){
        if(level < VipDatas.Count){
            VipData vipData = VipDatas[level];
            if(vipData.Level == level){
                return vipData;
            }
        }

        for (int i = 0; i < VipDatas.Count; ++i){
            VipData data = VipDatas[i];
            if (data.Level == level){
                return data;
            }
        }
        return null;
    }

    #endregion VIP数据

    #region 限时特惠数据
    private List<HotSellData> hotSellDatas = new List<HotSellData>();
    public List<HotSellData> HotSellDatas { get { return hotSellDatas; } }
    /// <summary>
    /// Rotates through the offers using the player's HotSellCount modulo the list size. Example: 3
    /// offers and HotSellCount 7 select index 1. An empty list logs and returns null before the
    /// modulo, so there is no division by zero.
    /// </summary>
    public HotSellData GetDefaultHotSellData()
    {
        if (HotSellDatas.Count == 0)
        {
            Debug.LogError("尚未设定限时特惠武器内容错误！");
            return null;
        }
        int index = this.PlayerArchive.RoleData.HotSellCount % HotSellDatas.Count;
        return HotSellDatas[index];
    }
    #endregion 限时特惠数据

    #region 通关抽卡数据

    private List<ChooseCardData> chooseCardDatas = new List<ChooseCardData>();
    public List<ChooseCardData> ChooseCardDatas { get { return chooseCardDatas; } }

    /// <summary>
    /// Uniform pick over the whole list; an empty list logs an error and returns null.
    /// </summary>
    public ChooseCardData GetRandomChooseCardData()
    {
        if (ChooseCardDatas.Count == 0)
        {
            Debug.LogError("尚未设定过关抽卡内容错误！");
            return null;
        }
        int index = UnityEngine.Random.Range(0, ChooseCardDatas.Count);
        return ChooseCardDatas[index];
    }

    #endregion 通关抽卡数据

    #region 道具、装备、商店

    /// <summary>
    /// 玩家存档
    /// </summary>
    public PlayerArchive PlayerArchive
    {
        get
        {
            return playerArchive;
        }
        set
        {
            playerArchive = value;
        }
    }
    /// <summary>
    /// Read directly by many methods below; it is assigned from outside through the PlayerArchive
    /// setter.
    /// </summary>
    private PlayerArchive playerArchive;

    /// <summary>
    /// Maps straight to RoleData.RoleCachedNetTime, so the cached network time lives on the
    /// player's role data rather than on this object.
    /// </summary>
    public DateTime PhoneCachedNetTime
    {
        get
        {
            return this.PlayerArchive.RoleData.RoleCachedNetTime;
        }
        set
        {
            this.PlayerArchive.RoleData.RoleCachedNetTime = value;
        }
    }

    /// <summary>
    /// On the first call, archiveLoader loads everything. On later calls loading is skipped, but
    /// network time is still re-checked and DataLoaded runs again, which re-validates weapon slots
    /// and refires every notification. CheckNetTime reads the cached time through PlayerArchive, so
    /// it runs after archiveLoader.LoadData. dataLoaded becomes true only inside DataLoaded,
    /// through ChangeLoaded.
    /// </summary>
    public void LoadData()
    {
        if(dataLoaded)
        {
			UnityEngine.Debug.Log("==========数据已经加载==========");
			CheckNetTime();
            DataLoaded();
            return;
        }
		UnityEngine.Debug.Log("==========加载数据==========");
        archiveLoader.LoadData();
		CheckNetTime();
		DataLoaded ();
    }


    /// <summary>
    /// 存档所有数据
    /// </summary>
    public void SaveArchive()
    {
        // Saving is refused until ChangeLoaded has set dataLoaded, so this method cannot write an
        // archive before the first load completes.
        if(!dataLoaded)
        {
            Debug.Log("数据尚未加载，无法存档！");
            return;
        }
        Debug.Log("保存存档+");
        archiveLoader.SaveLocalArchive();
        Debug.Log("保存存档-");
    }

    /// <summary>
    /// 保存备用存档
    /// </summary>
    public void SaveArchiveBackup()
    {
        // Same guard as SaveArchive, then the loader writes the backup copy.
        if(!dataLoaded)
        {
            Debug.Log("数据尚未加载，无法保存备用存档！");
            return;
        }
        Debug.Log("保存备用存档+");
        archiveLoader.SaveLocalArchiveBackup();
        Debug.Log("保存备用存档-");
    }

    #region 警告日志
    // 配置表检索警告
    public LevelData GetLevelDataByScene(string sceneName)
    {
        // Searches dungeons first, then the player's current uncharted level, then every level.
        // The first level whose ChapterPrefab equals sceneName wins and is also saved as the
        // default for its mode, which switches GameMode. Each dungeon's LevelID is read with the
        // indexer, so it must exist in LevelDatas.
        foreach(DungeonKey key in DungeonDatas.Keys)
        {
            DungeonData dungeon = DungeonDatas[key];
            LevelData level = LevelDatas[dungeon.LevelID];
            if(level.ChapterPrefab == sceneName)
            {
                SaveDefaultDungeon(key);
                return level;
            }
        }

        // For uncharted mode, only the single level stored as LevelIDUncharted is considered.
        string levelIDUncharted = instance.PlayerArchive.RoleData.LevelIDUncharted;
        LevelData datacha = instance.GetLevelData(levelIDUncharted);
        if (datacha != null && datacha.ChapterPrefab == sceneName)
        {
            SaveDefaultLevelUncharted(datacha);
            return datacha;
        }

        foreach(string key in LevelDatas.Keys)
        {
            LevelData level = LevelDatas[key];
            if (level.ChapterPrefab == sceneName)
            {
                SaveDefaultLevelNormal(level);
                return level;
            }
        }

        // With no match, this falls back to the level chosen by the current GameMode.
        Debug.LogWarning("未找到对应关卡配置sceneName=" + sceneName);
		return GetDefaultLevelData();
    }

	/// <summary>
	/// Linear scan for the first level with both the given HardLevel and the given Level. It
	/// returns null when there is none. The warning is optional, so TryUnlockNextLevel can probe
	/// past the last level without logging.
	/// </summary>
	public LevelData GetLevelData(int hard, int level, bool showLog = true)
	{		
		foreach(string key in LevelDatas.Keys)
		{
			LevelData data = LevelDatas[key];
			if(data.HardLevel == hard && data.Level == level)
			{
				return data;
			}
		}
        if (showLog)
        {
            Debug.LogWarning("未找到对应关卡hard=" + hard + " level=" + level);
        }        
		return null;
	}

    /// <summary>
    /// Resolves the selected level from the RoleData field for the current mode; unknown modes use
    /// the normal selection. The Dungeon case depends on GetDefaultDungeonData finding the stored
    /// dungeonKey.
    /// </summary>
    public LevelData GetDefaultLevelData()
	{
        switch (GameMode)
        {
            case BattleGameModes.Normal:
                return GetLevelData(playerArchive.RoleData.GetSelectLevelID());
            case BattleGameModes.Dungeon:
                return GetLevelData(GetDefaultDungeonData().LevelID);
            case BattleGameModes.Uncharted:
                return GetLevelData(playerArchive.RoleData.LevelIDUncharted);
            default:
                return GetLevelData(playerArchive.RoleData.GetSelectLevelID());
        }
	}

    public LevelData GetLevelData(string levelID)
    {
        LevelData data = null;
        if (!LevelDatas.TryGetValue(levelID, out data))
        {
            Debug.Log("未检索到关卡数据！" + levelID);
        }
        return data;
    }

    /// <summary>
    /// Each SaveDefault method sets GameMode first and then stores the selection, so
    /// GetDefaultLevelData reads the matching field afterwards.
    /// </summary>
    public void SaveDefaultLevelNormal(LevelData levelData)
    {
        GameMode = BattleGameModes.Normal;
        playerArchive.RoleData.SaveSelectLevelID(levelData);
        playerArchive.RoleData.LevelHardNormal = levelData.HardLevel;
    }

    /// <summary>
    /// Copies ID and Round into the existing dungeonKey on RoleData instead of replacing that
    /// object, then notifies dungeon listeners.
    /// </summary>
    public void SaveDefaultDungeon(DungeonKey key)
    {
        GameMode = BattleGameModes.Dungeon;
        playerArchive.RoleData.dungeonKey.ID = key.ID;
        playerArchive.RoleData.dungeonKey.Round = key.Round;
        ChangeDungeon();
    }

    public void SaveDefaultLevelUncharted(LevelData levelData)
    {
        GameMode = BattleGameModes.Uncharted;
        playerArchive.RoleData.LevelIDUncharted = levelData.ID;
        playerArchive.RoleData.LevelHardUncharted = levelData.HardLevel;
    }

	/// <summary>
	/// Selects the next level only when TryUnlockNextLevel both finds it and unlocks it. On false,
	/// the stored normal selection and GameMode are left as they were.
	/// </summary>
	public bool TrySelectNextLevel()
	{
		LevelData nextLevel = null;
		if (!TryUnlockNextLevel (out nextLevel))
		{
			return false;
		}

		SaveDefaultLevelNormal(nextLevel);
		return true;
	}

	/// <summary>
	/// The next level is the current default level's Level plus one, in the same HardLevel.
	/// Example: HardLevel 2, Level 5 looks for HardLevel 2, Level 6. If that level does not exist,
	/// the method returns false and nextLevelData is null.
	/// </summary>
	public bool TryUnlockNextLevel(out LevelData nextLevelData)
	{
		LevelData currentLevelData = GetDefaultLevelData ();
		int nextLevelNum = currentLevelData.Level + 1;
		nextLevelData = GetLevelData (currentLevelData.HardLevel, nextLevelNum, false);
		if (nextLevelData == null)
		{
			return false;
		}

		if(!TryUnlockLevel (nextLevelData))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Unlocks the level's archive entry when its prerequisites hold, then returns that entry's
	/// UnLock flag, which may already have been true. Level 1 of any difficulty needs no previous
	/// level. Any other level needs the previous level in the same HardLevel to be both unlocked
	/// and passed. When WaitUnlock is true, all three extra conditions must also pass. This method
	/// only ever sets the flag to true.
	/// </summary>
	public bool TryUnlockLevel(LevelData levelData)
	{
		LevelDataArchive nextLevelArchive = this.PlayerArchive.GetLevelArchive(levelData.ID, false);
		bool checkComplete = true;
		if (levelData.Level == 1)
		{// 注意关卡名字刚开始为1，第一关解锁默认成功
			checkComplete = true;
		}
		else
		{// 检查本关前一关是否解锁并通关难度
			LevelData prevLevelData = GetLevelData(levelData.HardLevel, levelData.Level - 1, false);			
			LevelDataArchive prevLevelArchive = this.PlayerArchive.GetLevelArchive(prevLevelData.ID, false);
			if (prevLevelArchive == null) 
			{
				checkComplete = false;
				Debug.LogWarning("未检索到前一关存档信息!" + prevLevelData.ID);
			}
			else if (prevLevelArchive.UnLock && prevLevelArchive.Pass == true)
			{
				checkComplete = true;
			}
			else 
			{
				checkComplete = false;
			}
		}

		if (checkComplete) 
		{
			if (levelData.WaitUnlock ()) 
			{
				if (LevelCanUnlock (levelData.UnlockCondition1, levelData.UnlockCondition1Ar) &&
					LevelCanUnlock (levelData.UnlockCondition2, levelData.UnlockCondition2Ar) &&
					LevelCanUnlock (levelData.UnlockCondition3, levelData.UnlockCondition3Ar)) 
				{
					nextLevelArchive.UnLock = true;
				}
			}
			else
			{
				nextLevelArchive.UnLock = true;
			}
		}
		return nextLevelArchive.UnLock;
	}

	/// <summary>
	/// Checks one condition code against the archive. Code 0 always passes. Code 1 needs GotStar of
	/// at least condAr. Code 2 needs RoleLevel of at least condAr. Code 3 needs the level whose ID
	/// is condAr as text to be unlocked. Code 4 needs that level to be passed. Codes outside 0 to 4
	/// pass. Example: code 2 with condAr 15 and RoleLevel 12 fails.
	/// </summary>
	private bool LevelCanUnlock(int cond, int condAr)
	{
		bool ok = true;
		switch (cond)
		{
		case 0:
			ok = true;
			break;
		case 1:
			if (condAr > this.PlayerArchive.GotStar)
			{
				ok = false;
			}
			break;
		case 2:
			if (condAr > this.PlayerArchive.RoleData.RoleLevel)
			{
				ok = false;
			}
			break;
		case 3:
			LevelDataArchive prevLevelArchive1 = this.PlayerArchive.GetLevelArchive(condAr.ToString (), false);
			if (false == prevLevelArchive1.UnLock)
			{
				ok = false;
			}
			break;
		case 4:
			LevelDataArchive prevLevelArchive2 = this.PlayerArchive.GetLevelArchive(condAr.ToString (), false);
			if (false == prevLevelArchive2.Pass)
			{
				ok = false;
			}
			break;
		}
		return ok;
	}

    // 外部强制解锁
    public void ForceUnlock(string levelID)
    {
        // Sets UnLock without checking any prerequisite or unlock condition.
        LevelDataArchive nextLevelArchive = playerArchive.GetLevelArchive(levelID, false);
        nextLevelArchive.UnLock = true;
    }

	// 查询当前出阵的佣兵
	public List<MercDataArchive> GetEquipedMercs()
	{
		// Checks the four team slots in order and keeps only those whose archive exists and has
		// Equip set. The list therefore holds zero to four mercs, in slot order.
		List<MercDataArchive> mercList = new List<MercDataArchive>();
        MercDataArchive merc1 = GetMercArchive1();
        if (merc1 != null && merc1.Equip)
		{
            mercList.Add(merc1);
		}
        MercDataArchive merc2 = GetMercArchive2();
        if (merc2 != null && merc2.Equip)
		{
            mercList.Add(merc2);
		}
        MercDataArchive merc3 = GetMercArchive3();
        if(merc3 != null && merc3.Equip)
        {
            mercList.Add(merc3);
        }
        MercDataArchive merc4 = GetMercArchive4();
        if(merc4 != null && merc4.Equip)
        {
            mercList.Add(merc4);
        }
        return mercList;
	}

	public bool HasMercEquiped()
	{
		if (GetEquipedMercs ().Count > 0) 
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// The slot lookups pass true as GetMercArchive's second argument. The GetMercN variants return
    /// null when the slot's archive is null; otherwise they resolve the config by MercID.
    /// </summary>
    public MercDataArchive GetMercArchive1()
    {
        return playerArchive.GetMercArchive(playerArchive.MercSeqID1, true);
    }

	public MercData GetMerc1()
	{
		MercDataArchive mercArchive = GetMercArchive1();
		if (mercArchive == null) 
		{
			return null;
		}
		return GetMercData (mercArchive);
	}

    public MercDataArchive GetMercArchive2()
	{
        return playerArchive.GetMercArchive(playerArchive.MercSeqID2, true);
	}

	public MercData GetMerc2()
	{
        MercDataArchive mercArchive = GetMercArchive2();
		if (mercArchive == null) 
		{
			return null;
		}
		return GetMercData (mercArchive);
	}

    public MercDataArchive GetMercArchive3()
    {
        return playerArchive.GetMercArchive(playerArchive.MercSeqID3, true);
    }

    public MercData GetMerc3()
    {
        MercDataArchive mercArchive = GetMercArchive3();
        if (mercArchive == null)
        {
            return null;
        }
        return GetMercData(mercArchive);
    }

    public MercDataArchive GetMercArchive4()
    {
        return playerArchive.GetMercArchive(playerArchive.MercSeqID4, true);
    }

    public MercData GetMerc4()
    {
        MercDataArchive mercArchive = GetMercArchive4();
        if (mercArchive == null)
        {
            return null;
        }
        return GetMercData(mercArchive);
    }

    #endregion
    #region 查询数值
	public EquipData GetEquipData(string equipID)
	{
		EquipData data = null;
		if (!EquipDatas.TryGetValue(equipID, out data)) 
        {
			Debug.Log("未检索到主角装备数据！" + equipID);
		}
        return data;
	}

    public ShopWeaponData GetShopWeapon(string weaponID, bool showLog = true)
    {
        ShopWeaponData data = null;
        if (!ShopWeaponDatas.TryGetValue(weaponID, out data) && showLog)
        {
            Debug.LogWarning("未检索到武器商店数据！" + weaponID);
        }
        return data;
    }

    // 武器进阶
    public bool WeaponStarUp(WeaponDataArchive archiveData)
    {
        // Builds the next star's ID by appending the star number as two digits to WeaponBaseID.
        // Example: at Star 3, the base ID followed by "04" is looked up. Only the archive's
        // WeaponID changes, and only when that next ID exists in WeaponStarDatas. No cost is
        // deducted and no notification is raised here.
        WeaponStarData currentData = GetWeaponStarData(archiveData.WeaponID);
        int nextStar = currentData.Star + 1;
        // 3201801
        string nextWeaponID = currentData.WeaponBaseData.WeaponBaseID + nextStar.ToString("D2");
        if (GetWeaponStarData(nextWeaponID) == null)
        {
            Debug.Log("进阶失败，不存在下一阶武器！" + nextWeaponID);
            return false;
        }
        archiveData.WeaponID = nextWeaponID;
        return true;
    }

    // 装备主武器
    public void EquipWeaponToMain(string weaponSeqID)
    {          
        // ShowWeapon decides which of the first two sequence slots counts as the main weapon. When
        // it is 1, slot 1 is main and slot 2 is assist; any other value swaps them. The equip and
        // getter methods below all follow this mapping.
        if (playerArchive.RoleData.ShowWeapon == 1)
        {
            playerArchive.WeaponSeqID1 = weaponSeqID;
        } 
        else 
        {
            playerArchive.WeaponSeqID2 = weaponSeqID;
        }
    }

    // 装备副武器
    public void EquipWeaponToAssist(string weaponSeqID)
    {       
        if (playerArchive.RoleData.ShowWeapon == 1)
        {
            playerArchive.WeaponSeqID2 = weaponSeqID;
        }
        else
        {
            playerArchive.WeaponSeqID1 = weaponSeqID;
        }
    }

    // 根据主武器序列号查询武器数据
    public WeaponDataArchive GetMainWeaponArchive()
    {
        WeaponDataArchive archive = null;

        // 根据显示哪把武器查询
        if (playerArchive.RoleData.ShowWeapon == 1)
        {
            archive = playerArchive.GetWeaponArchive(playerArchive.WeaponSeqID1);
        }
        else
        {
            archive = playerArchive.GetWeaponArchive(playerArchive.WeaponSeqID2);
        }
        return archive;
    }

    // 根据序列号查询副武器数据
    public WeaponDataArchive GetAssistWeaponArchive()
    {
        WeaponDataArchive archive = null;
        // 根据显示哪把武器查询
        if (playerArchive.RoleData.ShowWeapon == 1)
        {
            archive = playerArchive.GetWeaponArchive(playerArchive.WeaponSeqID2);
        }
        else
        {
            archive = playerArchive.GetWeaponArchive(playerArchive.WeaponSeqID1);
        }
        return archive;
    }

    /// <summary>
    /// The fixed-slot accessors ignore ShowWeapon. The GetWeaponN variants read WeaponID from the
    /// archive, so the slot must hold a valid sequence ID; RepairWeaponArchive restores such an ID
    /// after loading.
    /// </summary>
    public WeaponDataArchive GetWeaponArchive1()
    {
        string weaponSeqID = playerArchive.WeaponSeqID1;
        return playerArchive.GetWeaponArchive(weaponSeqID);
    }

	public WeaponStarData GetWeapon1()
	{
        WeaponDataArchive weaponArchive = GetWeaponArchive1();
        string weaponID = weaponArchive.WeaponID;
        return GetWeaponStarData(weaponID);
	}

    public WeaponDataArchive GetWeaponArchive2()
    {
        string weaponSeqID = playerArchive.WeaponSeqID2;
        return playerArchive.GetWeaponArchive(weaponSeqID);
    }

	public WeaponStarData GetWeapon2()
	{
        WeaponDataArchive weaponArchive = GetWeaponArchive2();
        string weaponID = weaponArchive.WeaponID;
        return GetWeaponStarData(weaponID);
	}

    public WeaponDataArchive GetWeaponArchive3()
    {
        string weaponSeqID = playerArchive.WeaponSeqID3;
        return playerArchive.GetWeaponArchive(weaponSeqID);
    }

    public WeaponStarData GetWeapon3()
    {
        WeaponDataArchive weaponArchive = GetWeaponArchive3();
        string weaponID = weaponArchive.WeaponID;
        return GetWeaponStarData(weaponID);
    }

    public WeaponDataArchive GetWeaponArchive4()
    {
        string weaponSeqID = playerArchive.WeaponSeqID4;
        return playerArchive.GetWeaponArchive(weaponSeqID);
    }

    public WeaponStarData GetWeapon4()
    {
        WeaponDataArchive weaponArchive = GetWeaponArchive4();
        string weaponID = weaponArchive.WeaponID;
        return GetWeaponStarData(weaponID);
    }

    /// <summary>
    /// Keyed by WeaponBaseID rather than by the per-star weapon ID.
    /// </summary>
    public WeaponStarUpPriceData GetWeaponStarUpPriceData(string weaponBaseID, bool showLog = true)
    {
        WeaponStarUpPriceData data = null;
        if(!WeaponStarUpPriceDatas.TryGetValue(weaponBaseID, out data) && showLog)
        {
            Debug.LogError("未检索到武器进阶价格数据！" + weaponBaseID);
        }
        return data;
    }

    /// <summary>
    /// Keyed by the full per-star weapon ID. This is the table that WeaponStarUp and the goods
    /// methods use to recognize weapons.
    /// </summary>
    public WeaponStarData GetWeaponStarData(string weaponID, bool showLog = true)
    {
        WeaponStarData data = null;
		if(!WeaponStarDatas.TryGetValue(weaponID, out data) && showLog)
        {
            Debug.LogError("未检索到武器数据！" + weaponID);
        }
        return data;
    }

	/// <summary>
	/// Resolves through the archive's MercID, so the archive itself must be non-null.
	/// </summary>
	public MercData GetMercData(MercDataArchive mercArchive, bool showLog = true)
	{
		return GetMercData (mercArchive.MercID, showLog);
	}

	public MercData GetMercData(string mercID, bool showLog = true)
	{
		MercData data = null;
		if(!MercDatas.TryGetValue(mercID, out data) && showLog)
		{
			Debug.LogError("未检索到佣兵基本数据！" + mercID);
		}
		return data;
	}

	public MercSkillData GetMercSkillData(MercData configData, bool showLog = true)
	{
		return GetMercSkillData (configData.Skill, showLog);
	}

	public MercSkillData GetMercSkillData(string skillID, bool showLog = true)
	{
		MercSkillData data = null;
		if(!MercSkillDatas.TryGetValue(skillID, out data) && showLog)
		{
			Debug.LogError("未检索到佣兵技能数据！" + skillID);
		}
		return data;
	}

    public WeaponData GetWeaponData(string weaponBaseID, bool showLog = true)
    {
        WeaponData data = null;
		if (!WeaponDatas.TryGetValue(weaponBaseID, out data) && showLog)
        {
            Debug.LogError("未检索到武器基本数据！" + weaponBaseID);
        }
        return data;
	}

	public WeaponFragmentData GetWeaponFragmentData(string fragmentID, bool showLog = true)
	{
		WeaponFragmentData data = null;
		if (!WeaponFragmentDatas.TryGetValue(fragmentID, out data) && showLog)
        {
			Debug.LogError("未检索到武器碎片数据！" + fragmentID);
		}
		return data;
	}

    /// <summary>
    /// There is no showLog flag here, so a miss always logs an error.
    /// </summary>
    public EnemySkinData GetEnemySkinData(string roleID)
    {
		EnemySkinData data = null;
		if(!EnemySkinDatas.TryGetValue(roleID, out data))
		{
			Debug.LogError("未检索到角色数据！" + roleID);
		}
		return data;
	}

    public PlayerSkinData GetPlayerSkinData(string roleID, bool showLog = true)
    {
        PlayerSkinData data = null;
        if (!PlayerSkinDatas.TryGetValue(roleID, out data) && showLog)
        {
            Debug.LogError("未检索到角色数据！" + roleID);
        }
        return data;
    }

    public PlayerSkinData GetDefaultPlayerSkinData()
    {
        return GetPlayerSkinData(playerArchive.SkinID);
    }

    public PropData GetPropData(string propID, bool showLog = true)
    {
        PropData data = null;
        if (!PropDatas.TryGetValue(propID, out data) && showLog)
        {
            Debug.LogError("未检索到道具！" + propID);
        }
        return data;
    }

    public RandomBoxData GetRandomBoxData(string boxID, bool showLog = true)
    {
        RandomBoxData data = null;
        if (!RandomBoxDatas.TryGetValue(boxID, out data) && showLog)
        {
            Debug.LogError("未检索到道具箱！" + boxID);
        }
        return data;
    }

    public RoleData GetRoleData(int level)
    {
        RoleData data = null;
        if (!RoleDatas.TryGetValue(level, out data))
        {
            Debug.LogWarning("未检索到主角属性数据！" + level);
        }
        return data;
    }

    public RoleData GetDefaultRoleData()
    {
        return GetRoleData(playerArchive.RoleData.RoleLevel);
    }

    public TaskData GetTaskData(string taskID)
    {
        TaskData data = null;
        if(!TaskDatas.TryGetValue(taskID, out data))
        {
            Debug.LogWarning("未检索到任务数据！" + taskID);
        }
        return data;
    }

    /// <summary>
    /// Tries props, per-star weapons, player skins and mercs in that order, with logging off, and
    /// returns the first name found; otherwise it returns the fixed unknown-item text. Fragments
    /// and random boxes are not checked here, unlike in QueryGoodsInfo.
    /// </summary>
    public string QueryNameByID(string ID)
    {
        string name = "未知物品";

        PropData prop = GetPropData(ID, false);
        if (prop != null)
        {
            return prop.Name;
        }
        WeaponStarData weapon = GetWeaponStarData(ID, false);
        if (weapon != null)
        {
            return weapon.WeaponBaseData.Name;
        }
        PlayerSkinData skin = GetPlayerSkinData(ID, false);
        if (skin != null)
        {
            return skin.Name;
        }
        MercData merc = GetMercData(ID, false);
        if (merc != null)
        {
            return merc.Name;
        }

        return name;
    }
    #endregion

    #region 修改存档

    /// <summary>
    /// Increments the archive's counter before reading it, so each call returns a value one higher
    /// than the previous call.
    /// </summary>
    public string GenDBSeqID()
    {
        playerArchive.RoleData.AddDBSeqID();
        return playerArchive.RoleData.DBSeqID.ToString();
    }

    // 消耗武器，不用提示
	public void CostWeapon(string goodsID, string goodsSeqID)
	{
		// Removes the archive entry only when goodsID is a known weapon, then refreshes the shop
		// and warehouse; an unknown ID does nothing.
		WeaponStarData data = GetWeaponStarData(goodsID, false);
		if(data != null)
		{
			playerArchive.CostWeapon(goodsSeqID);
			ChangeShop(ShopChanges.WeaponBuy);
			ChangeWareHouse(WareHouseChanges.WeaponAddRemove);
		}
    }

    public void CostMerc(MercDataArchive mercArchive)
    {
        // Removes the merc by SeqID without raising any notification.
        playerArchive.CostMerc(mercArchive.SeqID);
    }

    /// <summary>
    /// The removal counterpart of AddGoods. A zero amount does nothing. Props dispatch on their ID;
    /// fragments are checked next. IDs that are neither a prop nor a fragment fall through
    /// unchanged. Weapons are removed through CostWeapon and mercs through CostMerc.
    /// </summary>
    public void CostGoods(string goodsID, int goodsAmount, GoodsCostReasons reason)
    {
        if(goodsAmount == 0)
        {
            return;
        }

        PropData prop = GetPropData(goodsID, false);
        if(prop != null)
        {
            // Fixed IDs go to dedicated archive counters, each followed by the notification for
            // the view that shows it; the 63004 case removes nothing.
            switch (goodsID)
            {
                case "63001":
                    playerArchive.CostEnergy(goodsAmount);
                    ChangeStatus();
                    break;
                case "63002":
                    playerArchive.CostCoin(goodsAmount);
					// Analytics receive the reason text, the amount and the balance after the
					// deduction.
					AnalyseUtil.LostCoin(CostReasonDsc(reason), goodsAmount, playerArchive.Coin);
                    ChangeStatus();
                    break;
                case "63003":
                    playerArchive.CostDiamond(goodsAmount);
					AnalyseUtil.LostDiamond(CostReasonDsc(reason), goodsAmount, playerArchive.Diamond);
                    ChangeStatus();
                    break;
                case "63004":
                    break;
                case "61001":
                    playerArchive.CostGrenade(goodsAmount);
                    ChangeWeaponProp();
                    break;
                case "61002":
                    playerArchive.CostRpg(goodsAmount);
                    ChangeWeaponProp();
                    break;
                case "62001":
                    playerArchive.CostAid(goodsAmount);
                    ChangeWeaponProp();
                    break;
                case "62002":
                    playerArchive.CostRevive(goodsAmount);
                    ChangeWeaponProp();
                    break;
                default:
                    // Other props are generic inventory. Which warehouse notification fires
                    // depends on the prop's category, and equipment parts also refresh character
                    // info.
                    playerArchive.CostProp(goodsID, goodsAmount);
                    if (prop.IsWarehousePart())
                    {
                        ChangeWareHouse(WareHouseChanges.PartAddRemove);

                        if(prop.IsCategoryEquip())
                        {
                            ChangeCharInfo();
                        }
                    }
                    else if (prop.IsWarehouseProp())
                    {
                        ChangeWareHouse(WareHouseChanges.PropAddRemove);
                    }
                    else
                    {
                        ChangeWeaponProp();
                    }
                    break;
            }
            return;
        }

        WeaponFragmentData fragment = instance.GetWeaponFragmentData(goodsID, false);
        if (fragment != null)
        {
            playerArchive.CostProp(goodsID, goodsAmount);
            ChangeWareHouse(WareHouseChanges.FragmentAddRemove);
            return;
        }
    }

    /// <summary>
    /// Maps a cost reason to a fixed analytics label; any reason not listed gets the unknown-reason
    /// text.
    /// </summary>
    public string CostReasonDsc(GoodsCostReasons reason)
    {
        string canDsc = "未知原因";
        switch (reason)
        {
            case GoodsCostReasons.MercLevelUp:
            canDsc = "佣兵升级消耗物品";
            break;
            case GoodsCostReasons.EquipLevelUp:
            canDsc = "装备升级消耗物品";
            break;
            case GoodsCostReasons.WeaponLevelUp:
            canDsc = "武器升级消耗物品";
            break;
            case GoodsCostReasons.WeaponStarUp:
            canDsc = "武器进阶消耗物品";
            break;
			case GoodsCostReasons.RakeLevel:
			canDsc = "关卡扫荡消耗物品";
				break;
			case GoodsCostReasons.LotterySingle:
			canDsc = "单抽消耗物品";
			break;
			case GoodsCostReasons.LotteryAdv:
			canDsc = "十连抽消耗物品";
			break;
			case GoodsCostReasons.FragmentExchange:
			canDsc = "碎片兑换消耗物品";
			break;
			case GoodsCostReasons.StartBattle:
			canDsc = "开始战斗消耗物品";
			break;
            case GoodsCostReasons.ContinueDungeon:
            canDsc = "继续副本消耗物品";
            break;
			case GoodsCostReasons.ShopBuy:
			canDsc = "商店购买消耗物品";
			break;
			case GoodsCostReasons.PackBuy:
			canDsc = "购买礼包消耗物品";
			break;
			case GoodsCostReasons.EnergyBuy:
			canDsc = "购买体力消耗物品";
			break;
			case GoodsCostReasons.CoinBuy:
			canDsc = "购买金币消耗物品";
			break;
			case GoodsCostReasons.Battle:
			canDsc = "战斗中消耗物品";
			break;
        }
        return canDsc;
    }

	#region 道具来源
    /// <summary>
    /// Maps a gain reason to a fixed analytics label; any reason not listed gets the unknown-reason
    /// text.
    /// </summary>
    public string ReasonDsc(GoodsReasons reason)
    {
        string canDsc = "未知原因";
        switch (reason)
        {
            case GoodsReasons.CostCashBuyPoster:
                canDsc = "使用现金购买海报商品";
                break;
            case GoodsReasons.CostCashBuyPack:
                canDsc = "使用现金购买礼包商品";
                break;
            case GoodsReasons.CostCashBuyDiamond:
                canDsc = "使用现金购买钻石";
                break;
            case GoodsReasons.CostCashBuyMagic:
                canDsc = "使用现金购买神秘商品";
                break;
            case GoodsReasons.CostCashRevive:
                canDsc = "使用现金购买复活";
                break;
            case GoodsReasons.CostCashOneKeyMax:
                canDsc = "使用现金购买一键满级";
                break;
            case GoodsReasons.CostCoinBuy:
                canDsc = "使用金币购买物品";
                break;
            case GoodsReasons.CostDiamondBuy:
                canDsc = "使用钻石购买物品";
                break;
            case GoodsReasons.CostDiamondBuyPack:
                canDsc = "使用钻石购买礼包";
                break;
			case GoodsReasons.GateRewardRake:
				canDsc = "闯关扫荡获得奖励物品";
				break;
			case GoodsReasons.GateReward:
				canDsc = "闯关胜利获得奖励物品";
				break;
			case GoodsReasons.DungeonReward:
				canDsc = "副本胜利获得奖励物品";
				break;
            case GoodsReasons.UnchartedReward:
                canDsc = "秘境寻宝获得奖励物品";
                break;
            case GoodsReasons.SellWeapon:
			canDsc = "出售武器获得物品";
			break;
            case GoodsReasons.DailyRewardFree:
			canDsc = "签到每日奖励";
			break;
			case GoodsReasons.DailyRewardVip:
			canDsc = "VIP每日奖励";
                break;
            case GoodsReasons.DailyRewardMonthCard:
                canDsc = "月卡每日奖励";
                break;
			case GoodsReasons.LotteryRewardSingle:
			canDsc = "彩票单抽奖励";
			break;		
			case GoodsReasons.LotteryRewardAdv:
			canDsc = "彩票十连抽奖励";
			break;
			case GoodsReasons.RedeemReward:
			canDsc = "兑换券奖励";
                break;
            case GoodsReasons.TaskReward:
            canDsc = "普通任务奖励";
                break;
            case GoodsReasons.OneTimeRewardVip:
            canDsc = "VIP一次性奖励";
                break;
            case GoodsReasons.FragmentExchange:
			canDsc = "碎片兑换物品";
                break;
			case GoodsReasons.BattleKillReward:
			canDsc = "战斗杀敌获得奖励";			
            break;
            case GoodsReasons.ChooseCardReward:
            canDsc = "战斗胜利抽卡奖励";
            break;
        }
        return canDsc;
    }
    #endregion 道具来源

	/// <summary>
	/// Classifies the ID through QueryGoodsInfo, which checks props and fragments before weapons,
	/// so an ID found in PropDatas counts as a prop here. The out values are discarded.
	/// </summary>
	public bool IsWeaponGoods(string goodsID)
    {
		string goodsSprite;
		string goodsName;
		Color goodsColor;
        GoodsTypes type = QueryGoodsInfo(goodsID, out goodsSprite, out goodsName, out goodsColor);
        if (type == GoodsTypes.Weapon)
        {
            return true;
        }
        return false;
	}

	/// <summary>
	/// Decides whether a coin or diamond gain also counts toward FreeCoin or FreeDiamond. Cash
	/// purchases, VIP and month-card daily rewards, the one-time VIP reward and battle kills are
	/// not free. Any reason not listed keeps the default of true.
	/// </summary>
	public bool IsFreeGoods(GoodsReasons reason)
	{
		bool free = true;
		switch (reason)
		{
		case GoodsReasons.CostCashBuyPoster:
		case GoodsReasons.CostCashBuyPack:
		case GoodsReasons.CostCashBuyDiamond:
		case GoodsReasons.CostCashBuyMagic:
		case GoodsReasons.CostCashRevive:
		case GoodsReasons.CostCashOneKeyMax:
			free = false;
			break;
		case GoodsReasons.CostCoinBuy:
		case GoodsReasons.CostDiamondBuy:
		case GoodsReasons.CostDiamondBuyPack:
		case GoodsReasons.GateRewardRake:
		case GoodsReasons.GateReward:
		case GoodsReasons.DungeonReward:
		case GoodsReasons.UnchartedReward:
		case GoodsReasons.SellWeapon:
		case GoodsReasons.DailyRewardFree:
			free = true;
			break;
		case GoodsReasons.DailyRewardVip:
        case GoodsReasons.DailyRewardMonthCard:
            free = false;
			break;
		case GoodsReasons.LotteryRewardSingle:
		case GoodsReasons.LotteryRewardAdv:
		case GoodsReasons.RedeemReward:
        case GoodsReasons.TaskReward:
            free = true;
			break;
        case GoodsReasons.OneTimeRewardVip:
            free = false;
            break;
        case GoodsReasons.FragmentExchange:
			free = true;
			break;
		case GoodsReasons.BattleKillReward:
			free = false;
			break;
		}

		return free;
	}

    /// <summary>
    /// Grants all six reward slots of the pay entry from the regular pay SDK table. The payID must
    /// exist there, because the reward fields are read from the result. Slots with amount 0 are
    /// ignored inside AddGoods.
    /// </summary>
    public void AddGoodsByPayID(string payID, GoodsReasons reason)
    {
        PayData data = GetPayData(payID);
        AddGoods(data.RewardID1, data.Amount1, reason);
        AddGoods(data.RewardID2, data.Amount2, reason);
        AddGoods(data.RewardID3, data.Amount3, reason);
        AddGoods(data.RewardID4, data.Amount4, reason);
        AddGoods(data.RewardID5, data.Amount5, reason);
        AddGoods(data.RewardID6, data.Amount6, reason);
        ChangeStatus();
    }

    public void AddGoods(RewardData rewardData, GoodsReasons reason)
    {
        AddGoods(rewardData.goodsID, rewardData.amount, reason);
    }

	/// <summary>
	/// The public overloads always grant at level 1. The sequence ID is filled only for weapons.
	/// </summary>
	public void AddGoods(string goodsID, int goodsAmount, GoodsReasons reason)
    {
        string goodsSeqID = string.Empty;
		AddGoods (goodsID, goodsAmount, 1, reason, out goodsSeqID);
    }

	public void AddGoods(string goodsID, int goodsAmount, GoodsReasons reason, out string goodsSeqID)
	{
		AddGoods (goodsID, goodsAmount, 1, reason, out goodsSeqID);
	}

	/// <summary>
	/// Resolves goodsID against props, fragments, per-star weapons, player skins and mercs, in that
	/// order; the first table containing the ID decides how it is granted. A zero amount returns
	/// early with an empty sequence ID, and an ID found in no table is ignored. goodsSeqID is
	/// filled only when a weapon is created.
	/// </summary>
	private void AddGoods(string goodsID, int goodsAmount, int goodsLevel, GoodsReasons reason, out string goodsSeqID)
	{
		goodsSeqID = string.Empty;
        if(goodsAmount == 0)
        {
            return;
        }

        // 道具
        PropData prop = GetPropData(goodsID, false);
        if (prop != null)
        {
            switch (goodsID)
            {
                case "63001":
                    playerArchive.AddEnergy(goodsAmount);
                    ChangeStatus();
                    break;
                case "63002":
                    playerArchive.AddCoin(goodsAmount);
                    // Free gains are added to FreeCoin in addition to the total coin count.
                    if(IsFreeGoods(reason))
                    {
                        playerArchive.RoleData.FreeCoin += goodsAmount;
                    }
					AnalyseUtil.GainCoin(ReasonDsc(reason), goodsAmount, playerArchive.Coin);
                    ChangeStatus();
                    break;
                case "63003":
                    playerArchive.AddDiamond(goodsAmount);
                    if (IsFreeGoods(reason))
                    {
                        playerArchive.RoleData.FreeDiamond += goodsAmount;
                    }
					AnalyseUtil.GainCoin(ReasonDsc(reason), goodsAmount, playerArchive.Diamond);
                    ChangeStatus();
                    break;
                case "63004":
                    playerArchive.AddExp(goodsAmount);
                    ChangeCharInfo();
                    break;
                // These three IDs go into the generic prop store, like the default case, but
                // refresh character info instead of the warehouse.
                case "66101":
                case "66102":
                case "66103":
                    playerArchive.IncProp(goodsID, goodsAmount);
                    ChangeCharInfo();
                    break;
                case "61001":
                    playerArchive.AddGrenade(goodsAmount);
                    ChangeWeaponProp();
                    break;
                case "61002":
                    playerArchive.AddRpg(goodsAmount);
                    ChangeWeaponProp();
                    break;
                case "62001":
                    playerArchive.AddAid(goodsAmount);
                    ChangeWeaponProp();
                    break;
                case "62002":
                    playerArchive.AddRevive(goodsAmount);
                    ChangeWeaponProp();
                    break;
                default:
                    playerArchive.IncProp(goodsID, goodsAmount);
                    if (prop.IsWarehousePart())
                    {
                        ChangeWareHouse(WareHouseChanges.PartAddRemove);
                    }
                    else if (prop.IsWarehouseProp())
                    {
                        ChangeWareHouse(WareHouseChanges.PropAddRemove);
                    }
                    else
                    {
                        ChangeWeaponProp();
                    }
                    break;
            }
            return;
        }

        // 碎片
        WeaponFragmentData fragment = instance.GetWeaponFragmentData(goodsID, false);
        if (fragment != null)
        {
            playerArchive.IncProp(goodsID, goodsAmount);
            ChangeWareHouse(WareHouseChanges.FragmentAddRemove);
            return;
        }
            
        // 武器
		WeaponStarData weapon = GetWeaponStarData(goodsID, false);
		if(weapon != null)
        {
			AnalyseUtil.CountEventWeapon(weapon.WeaponBaseData.Name + "获得次数");
            // Weapons are granted one per call. An amount above 1 only logs, and exactly one
            // archive entry is created at goodsLevel.
            if(goodsAmount > 1)
            {
                Debug.Log("每次只能添加1把武器!" + goodsAmount);
            }
			goodsSeqID = playerArchive.AddWeapon(goodsID, goodsLevel);
            ChangeShop(ShopChanges.WeaponBuy);
            ChangeWareHouse(WareHouseChanges.WeaponAddRemove);
            return;
        }
        PlayerSkinData skin = GetPlayerSkinData(goodsID, false);
        if(skin != null)
        {
			AnalyseUtil.CountEventSkin(skin.Name + "获得次数");
            playerArchive.AddSkin(goodsID, goodsAmount);
            ChangeShop(ShopChanges.SkinBuy);
            ChangeWareHouse(WareHouseChanges.SkinAddRemove);
            return;
        }
        MercData merc = GetMercData(goodsID, false);
        if(merc != null)
        {
			AnalyseUtil.CountEventSkin(merc.Name + "获得次数");
            // Mercs are added at the config's InitialStar.
            playerArchive.AddMerc(goodsID, merc.InitialStar, goodsAmount);
            ChangeShop(ShopChanges.MercBuy);
            ChangeWareHouse(WareHouseChanges.MercAddRemove);
            return;
        }
	}

    /// <summary>
    /// Convenience overload that also builds the display text from the resolved type, name and
    /// amount.
    /// </summary>
    public void QueryGoodsInfo(string goodsID, int goodsAmount, out string goodsSprite, out string goodsDsp, out Color goodsColor)
    {
        string goodsName = string.Empty;
        GoodsTypes goodsType = QueryGoodsInfo(goodsID, out goodsSprite, out goodsName, out goodsColor);
        goodsDsp = instance.QueryGoodsDsp(goodsType, goodsName, goodsAmount);
    }

    /// <summary>
    /// Checks props, fragments, per-star weapons, player skins, mercs and then random boxes. Props
    /// and boxes take their color from their own Star; weapons and fragments use the weapon star's
    /// background color; skins and mercs use a fixed quality of 4. A fragment's sprite and name
    /// come from the weapon its WeaponID points to, so that weapon must exist. Unknown IDs get a
    /// fixed fallback sprite ID and name.
    /// </summary>
    public GoodsTypes QueryGoodsInfo(string goodsID, out string goodsSprite, out string goodsName, out Color goodsColor)
    {
        // 道具
        PropData prop = GetPropData(goodsID, false);
        if (prop != null)
        {
            goodsSprite = prop.Sprite;
            goodsName = prop.Name;
            goodsColor = WeaponQuality.GetPropColor(prop.Star);
            return GoodsTypes.Prop;
        }

        WeaponFragmentData fragment = GetWeaponFragmentData(goodsID, false);
        if (fragment != null)
        {
            WeaponStarData fragmentData = instance.GetWeaponStarData(fragment.WeaponID);
            goodsSprite = fragmentData.WeaponBaseData.Sprite;
            goodsName = fragmentData.WeaponBaseData.Name + " 碎片";
            goodsColor = WeaponQuality.GetBgColor(fragmentData.Star);
            return GoodsTypes.WeaponFragment;
        }

        // 武器
        WeaponStarData weapon = GetWeaponStarData(goodsID, false);
        if (weapon != null)
        {
            goodsSprite = weapon.WeaponBaseData.Sprite;
            goodsName = weapon.WeaponBaseData.Name;
            goodsColor = WeaponQuality.GetBgColor(weapon.Star);
            return GoodsTypes.Weapon;
        }

        // 皮肤
        PlayerSkinData skin = GetPlayerSkinData(goodsID, false);
        if (skin != null)
        {
            goodsSprite = skin.Sprite;
            goodsName = skin.Name;
            goodsColor = WeaponQuality.GetPropColor(4);
            return GoodsTypes.Skin;
        }

        // 佣兵
        MercData merc = GetMercData(goodsID, false);
        if (merc != null)
        {
            goodsSprite = merc.Icon;
            goodsName = merc.Name;
            goodsColor = WeaponQuality.GetPropColor(4);
            return GoodsTypes.Merc;
        }

        // 箱子
        RandomBoxData box = GetRandomBoxData(goodsID, false);
        if (box != null)
        {
            goodsSprite = box.Sprite;
            goodsName = box.QueryName();
            goodsColor = WeaponQuality.GetPropColor(box.Star);
            return GoodsTypes.RandomBox;
        }

        goodsSprite = "63012";
        goodsName = "未知物品";
        goodsColor = WeaponQuality.GetPropColor(4);
        Debug.Log("未知物品！" + goodsID);    
        return GoodsTypes.Unknown;
    }

    /// <summary>
    /// Examples: a Prop with amount 5 gives "x5"; a Weapon, Skin or Merc gives just the name; a
    /// RandomBox named "Box" with amount 3 gives "Boxx3".
    /// </summary>
    public string QueryGoodsDsp(GoodsTypes goodsType, string goodsName, int goodsAmount)
    {
        string goodsDsp = "x" + goodsAmount;

        switch (goodsType)
        {
            case GoodsTypes.Unknown:
            case GoodsTypes.Prop:
                goodsDsp = "x" + goodsAmount;
                break;
            case GoodsTypes.Weapon:
            case GoodsTypes.Skin:
            case GoodsTypes.Merc:
                goodsDsp = goodsName;
                break;
            case GoodsTypes.WeaponFragment:
            case GoodsTypes.RandomBox:
                goodsDsp = goodsName + "x" + goodsAmount;
                break;
            default:
                break;
        }
        return goodsDsp;
    }

	public bool BuyGoods(GoodsCostReasons costReason, string priceID, int price, string goodsId, int goodsAmount)
	{
        string goodsSeqID = string.Empty;
		return BuyGoods (costReason, priceID, price, goodsId, goodsAmount, out goodsSeqID);
	}

	/// <summary>
	/// Pays in coin when PropData.IsCoin accepts priceID, and in diamonds otherwise. Nothing
	/// changes when the balance is below the price. Otherwise the price is deducted before the
	/// goods are granted, and the gain reason is fixed by the currency used. Example: price 100
	/// with 80 coins returns false and leaves the balance and goodsSeqId unchanged.
	/// </summary>
	public bool BuyGoods(GoodsCostReasons costReason, string priceID, int price, string goodsId, int goodsAmount, out string goodsSeqId)
	{
		goodsSeqId = string.Empty;
		bool bought = false;
		if (PropData.IsCoin(priceID)) 
		{
			if (playerArchive.Coin >= price) 
			{
				CostGoods("63002", price, costReason);
				ChangeStatus();
				AddGoods(goodsId, goodsAmount, GoodsReasons.CostCoinBuy, out goodsSeqId);
				bought = true;
			}
			else
			{
				bought = false;
			}
		} 
		else 
		{
			if (playerArchive.Diamond >= price) 
			{
				CostGoods("63003", price, costReason);
				ChangeStatus();
				AddGoods(goodsId, goodsAmount, GoodsReasons.CostDiamondBuy, out goodsSeqId);
				bought = true;
			}
			else
			{
				bought = false;
			}
		}
		return bought;
	}

    /// <summary>
    /// Both month-card methods only increment counters and then raise the pay-pack notification
    /// through ChangeMonthCard.
    /// </summary>
    public void BuyMonthCard(){
        this.PlayerArchive.RoleMonthCardData.RechargeCount ++;
        ChangeMonthCard();
    }

    public void CostMonthCard(){
        this.PlayerArchive.RoleMonthCardData.TodayDrawCount ++;
        this.PlayerArchive.RoleMonthCardData.DrawCount ++;
        ChangeMonthCard();
    }

    /// <summary>
    /// Non-positive amounts are ignored. The full amount is added to Recharge. The task with ID
    /// "1004" advances by price/100 using integer division, so 650 adds 6. The VIP notification
    /// fires only when TryLevelUp reports a level change.
    /// </summary>
    public void AddRecharge(int price)
    {
        if (price <= 0)
        {
            return;
        }
        this.PlayerArchive.RoleVipData.Recharge += price;
        this.PlayerArchive.SubmitTaskAddUp("1004", price/100);
        if (this.PlayerArchive.RoleVipData.TryLevelUp())
        {
            ChangeVipLevel();
        }
    }

    #endregion 修改存档

    /// <summary>
    /// Runs after every LoadData call. Weapon slots are validated first, so listeners see repaired
    /// data. ChangeLoaded then sets dataLoaded before the remaining notifications fire in a fixed
    /// order, with the battle UI receiving All, Refresh and a count of 0.
    /// </summary>
    private void DataLoaded()
    {
        Debug.Log("数据加载完成，验证部分存档有效性！+");
		CheckArchiveValidate ();
        Debug.Log("数据加载完成，验证部分存档有效性！-");

        Debug.Log("数据加载完成，通知所有代理组件！+");
        ChangeLoaded();
        ChangeMain();
        ChangeCharInfo();
        ChangeOption();
        ChangeStatus();
        ChangeShop(ShopChanges.All);
        ChangeWareHouse(WareHouseChanges.All);
        ChangeTask();
        ChangeLevel();
        ChangeWeaponProp();
        ChangeBattleUI(BattleUIChanges.All, BattleUIChangeReason.Refresh, 0);
        ChangeDaily();
        ChangePay();
        ChangeDungeon();
        Debug.Log("数据加载完成，通知所有代理组件！-");
    }

    /// <summary>
    /// Checks each of the four team weapon slots independently of the others.
    /// </summary>
    void CheckArchiveValidate()
	{
		Debug.Log ("验证武器存档信息！+");
        RepairWeaponArchive(playerArchive.WeaponSeqID1, WeaponDataArchive.WeaponNoInTeam.No1);
        RepairWeaponArchive(playerArchive.WeaponSeqID2, WeaponDataArchive.WeaponNoInTeam.No2);
        RepairWeaponArchive(playerArchive.WeaponSeqID3, WeaponDataArchive.WeaponNoInTeam.No3);
        RepairWeaponArchive(playerArchive.WeaponSeqID4, WeaponDataArchive.WeaponNoInTeam.No4);
		Debug.Log ("验证武器存档信息！-");
	}

    /// <summary>
    /// A slot needs repair when its sequence ID is empty or names no archived weapon. Repair first
    /// unequips any weapon still marked with that slot number. It then takes a fixed sequence ID
    /// and goods ID for the slot, creates that archive at level 1 if it is missing, equips it into
    /// the slot and recalculates all equipment.
    /// </summary>
    void RepairWeaponArchive(string seqID, WeaponDataArchive.WeaponNoInTeam weaponNo)
    {
        bool needRepair = false;
        if (string.IsNullOrEmpty(seqID))
        {
            Debug.LogError("修复武器存档！" + weaponNo + " SeqID null ");
            needRepair = true;
        }
        else
        {
            WeaponDataArchive archive = playerArchive.GetWeaponArchive(seqID);
            if (archive == null)
            {
                Debug.LogError("修复武器存档！" + weaponNo + " Archive null " + seqID);
                needRepair = true;
            }
        }
        if(needRepair)
        {
            foreach (string archiveWeaponSeqID in playerArchive.WeaponDatas.Keys)
            {
                WeaponDataArchive mainDataArchive = playerArchive.WeaponDatas[archiveWeaponSeqID];
                if (mainDataArchive.EquipNo == weaponNo)
                {
                    mainDataArchive.EquipDown();
                }
            }

            string weaponSeqID = string.Empty;
            string goodsID = string.Empty;
			switch(weaponNo)
			{
			case WeaponDataArchive.WeaponNoInTeam.No1:
                weaponSeqID = "1";
                goodsID = "1100301";
				break;
			case WeaponDataArchive.WeaponNoInTeam.No2:
                weaponSeqID = "2";
                goodsID = "2100801";
				break;
			case WeaponDataArchive.WeaponNoInTeam.No3:
                weaponSeqID = "3";
                goodsID = "3100101";
				break;
			case WeaponDataArchive.WeaponNoInTeam.No4:
				weaponSeqID = "4";
                goodsID = "4100101";
				break;
			}
            // Reached only for a weaponNo outside the four handled cases.
            if (string.IsNullOrEmpty(weaponSeqID) || string.IsNullOrEmpty(goodsID))
            {
                Debug.LogError("无法修复武器存档！" + weaponNo);
                return;
            }

            // 创建Weapon，放入存档
            WeaponDataArchive archive = playerArchive.GetWeaponArchive(weaponSeqID);
            // An existing archive under the fixed sequence ID is reused, not overwritten.
            if (archive == null)
            {
                archive = new WeaponDataArchive();
                archive.CreateArchive(weaponSeqID, goodsID, 1, 1, false, false);
                playerArchive.WeaponDatas[weaponSeqID] = archive;
            }

            // 装备到武器
            archive.EquipUp(weaponNo);
            playerArchive.UpdateAllEquip();

            Debug.LogError("武器存档修复完成，请重启游戏！" + weaponNo);
        }
    }

    #region Notify

    /// <summary>
    /// Listeners subscribe to these public delegate fields. Each Change method below checks for
    /// null before invoking, so raising an event with no subscribers does nothing.
    /// </summary>
    public delegate void DataChangeDelegate();
    public DataChangeDelegate OnCharInfoChanged;
    public DataChangeDelegate OnMainChanged;
    public DataChangeDelegate OnOptionChanged;
	public DataChangeDelegate OnStatusChanged;
    public delegate void ShopChangeDelegate(ShopChanges changeContent);
    public ShopChangeDelegate OnShopChanged;
	public delegate void WareHouseChangeDelegate(WareHouseChanges changeContent);
    public WareHouseChangeDelegate OnWareHouseChanged;
    public DataChangeDelegate OnTaskChanged;
    public DataChangeDelegate OnLevelChanged;
    public DataChangeDelegate OnWeaponPropChanged;
    public delegate void BattleUIChangeDelegate(BattleUIChanges changeContent, BattleUIChangeReason reason, int count);
    public BattleUIChangeDelegate OnBattleUIChanged;
    public DataChangeDelegate OnDailyChanged;
    public DataChangeDelegate OnPayChanged;
    public DataChangeDelegate OnDungeonChanged;
    public DataChangeDelegate OnPayPackChanged;
    /// <summary>
    /// Listeners receive the previous and the new role level.
    /// </summary>
    public delegate void RoleLevelChangeDelegate(int fromLevel, int toLevel);
    public RoleLevelChangeDelegate OnRoleLevelChanged;
    public DataChangeDelegate OnLotteryChanged;
    public DataChangeDelegate OnVipLevelChanged;
    public DataChangeDelegate OnDayChanged;
    public DataChangeDelegate OnTeamNewChanged;
    public DataChangeDelegate OnConvergeFireChanged;

    // 刚刚加载完成
    public DataChangeDelegate OnDataLoaded;

    public void ChangeCharInfo()
    {
        if(OnCharInfoChanged != null)
        {
            OnCharInfoChanged();
        }
    }

    public void ChangeMain()
    {
        if(OnMainChanged != null)
        {
            OnMainChanged();
        }
    }

    public void ChangeOption()
    {
        if(OnOptionChanged != null)
        {
            OnOptionChanged();
        }
    }

	public void ChangeStatus()
	{
		if(OnStatusChanged != null)
		{
			OnStatusChanged();
		}
	}

    /// <summary>
    /// The value passed in tells listeners which part of the shop changed; DataLoaded passes All.
    /// </summary>
    public void ChangeShop(ShopChanges changes)
    {
        if(OnShopChanged != null)
        {
            OnShopChanged(changes);
        }
    }

	public void ChangeWareHouse(WareHouseChanges changes)
    {
        if(OnWareHouseChanged != null)
        {
            OnWareHouseChanged(changes);
        }
    }

    public void ChangeTask()
    {
        if(OnTaskChanged != null)
        {
            OnTaskChanged();
        }
    }

    public void ChangeLevel()
    {
        if(OnLevelChanged != null)
        {
            OnLevelChanged();
        }
    }

    public void ChangeWeaponProp()
    {
        if(OnWeaponPropChanged != null)
        {
            OnWeaponPropChanged();
        }
    }

    public void ChangeBattleUI(BattleUIChanges changes, BattleUIChangeReason reason, int count)
    {
        if(OnBattleUIChanged != null)
        {
            OnBattleUIChanged(changes, reason, count);
        }
    }

    public void ChangeDaily()
    {
        if(OnDailyChanged != null)
        {
            OnDailyChanged();
        }
    }

    public void ChangePay()
    {
        if(OnPayChanged != null)
        {
            OnPayChanged();
        }
    }

    public void ChangeDungeon()
    {
        if(OnDungeonChanged != null)
        {
            OnDungeonChanged();
        }
    }

    public void ChangePayPack()
    {
        if(OnPayPackChanged != null)
        {
            OnPayPackChanged();
        }
    }

    /// <summary>
    /// Month-card changes reuse the pay-pack event; there is no separate delegate for them.
    /// </summary>
    public void ChangeMonthCard(){
        ChangePayPack();
    }

    public void ChangeRoleLevel(int fromLevel, int toLevel)
    {
        if(OnRoleLevelChanged != null)
        {
            OnRoleLevelChanged(fromLevel, toLevel);
        }
    }
    
    public void ChangeLottery()
    {
        if(OnLotteryChanged != null)
        {
            OnLotteryChanged();
        }
    }

    public void ChangeVipLevel()
    {
        if(OnVipLevelChanged != null)
        {
            OnVipLevelChanged();
        }
    }

    public void ChangeDay()
    {
        if(OnDayChanged != null)
        {
            OnDayChanged();
        }
    }

    public void ChangeTeamNew()
    {
        if(OnTeamNewChanged != null)
        {
            OnTeamNewChanged();
        }
    }

    public void ChangeConvergeFire()
    {
        if(OnConvergeFireChanged != null)
        {
            OnConvergeFireChanged();
        }
    }

    /// <summary>
    /// 数据已经加载
    /// </summary>
    public void ChangeLoaded()
    {
        // The flag is set before any listener runs, so a handler that calls SaveArchive already
        // passes its guard.
        dataLoaded = true;
        if (OnDataLoaded != null)
        {
            OnDataLoaded();
        }
    }

    #endregion Notify
    #endregion 道具、装备、商店
    #endregion 队伍各个数据
}
