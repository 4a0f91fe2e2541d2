/*
 * Reads the game's JSON configuration tables from Unity Resources into the collections held by
 * DataCenter.instance, then restores the player's save and can write it back. LoadData fills every
 * table first and calls LoadPlayerArchive last. That tries the encrypted save file under
 * persistentDataPath, then the backup copy, then the bundled default archives, and finally runs
 * the PlayerArchive update pass. The playerArchive field is shared state: each load attempt
 * replaces it and publishes it to DataCenter, and the Save methods serialise whatever it holds, so
 * LoadData must run before any save. Save and load agree on one layout, a JSON object whose
 * section keys are the same resource path strings that name the bundled default assets.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic; // 使用泛型库
using System.Security;
using System;
using SimpleJSON;
using System.Security.Cryptography;
using DG.Tweening;

/// <summary>
/// 存档配置加载器
/// </summary>
[System.Serializable]
public class DataArchiveLoader
{
    #region 文件导入
    //道具设定
    private static string BIN_FILE_PROP = "Datas/bin_props";
    //随机道具箱设定
    private static string BIN_FILE_RANDOM_BOX = "Datas/bin_random_box";
    //关卡设定
    private static string BIN_FILE_LEVEL = "Datas/bin_levels";

    //佣兵设定
    private static string BIN_FILE_MERCENARY = "Datas/bin_mercenary";
    //佣兵技能设定
    private static string BIN_FILE_MERC_SKILL = "Datas/bin_merc_skill";

    //武器设定
    private static string BIN_FILE_WEAPON = "Datas/bin_weapons";
    //武器强化星级设定
    private static string BIN_FILE_WEAPONS_STAR = "Datas/bin_weapons_star";
    //武器一键进阶价格设定
    private static string BIN_FILE_WEAPON_STARUP_PRICE = "Datas/bin_weapon_starup_price";
    //商店武器设定
    private static string BIN_FILE_WEAPONS_SHOP = "Datas/bin_weapons_shop";
    //武器碎片设定
    private static string BIN_FILE_WEAPONS_FRAGMENT = "Datas/bin_weapon_fragment";

    //敌人皮肤设定
    private static string BIN_FILE_SKIN_ENEMY = "Datas/bin_enemys";
    //玩家皮肤设定
    private static string BIN_FILE_SKIN_PLAYER = "Datas/bin_players";

    //主角装备设定
    private static string BIN_FILE_EQUIP = "Datas/bin_equip";
    //主角属性设定
    private static string BIN_FILE_ROLE = "Datas/bin_roles";

    //礼包设定
    private static string BIN_FILE_PACK = "Datas/bin_packs";

    //任务设定
    private static string BIN_FILE_TASK = "Datas/bin_tasks";
    //新手引导设定
    private static string BIN_FILE_TUTORIAL = "Datas/bin_tutorials";

    //每日礼包设定
    private static string BIN_FILE_DAILY_GIFT = "Datas/bin_dailys";

    //礼包码设定
    private static string BIN_FILE_REDEEM = "Datas/bin_redeems";

    //剧情对话框设定
    private static string BIN_FILE_DAILOGUE = "Datas/bin_dailogues";
    //剧情对话框人物索引设定
    private static string BIN_FILE_SPEAKER = "Datas/bin_speakers";

    //计费设定
    private static string BIN_FILE_PAY = "Datas/bin_pays";

    //副本设定
    private static string BIN_FILE_DUNGEON = "Datas/bin_dungeon";
    //副本奖励设定
    private static string BIN_FILE_DUNGEON_REWARD = "Datas/bin_dungeon_reward";

    //抽奖设定
    private static string BIN_FILE_LOTTERY = "Datas/bin_lottery";
    //单抽奖池设定
    private static string BIN_FILE_JACKPOT_SINGLE = "Datas/bin_jackpot_single";
    //十连抽奖池设定
    private static string BIN_FILE_JACKPOT_ADV = "Datas/bin_jackpot_adv";

    //VIP设定
    private static string BIN_FILE_VIP = "Datas/bin_vip";
    //月卡设定
    private static string BIN_FILE_MONTH_CARD = "Datas/bin_month_card";

    //限时特惠设定
    private static string BIN_FILE_HOT_SELL = "Datas/bin_hot_sell";
    //过关抽卡设定
    private static string BIN_FILE_CHOOSE_CARD = "Datas/bin_choose_card";


    //玩家属性
    private static string BIN_FILE_ARCHIVE_ROLE = "Datas/bin_archive_role";
    //任务列表
    private static string BIN_FILE_ARCHIVE_TASK = "Datas/bin_archive_tasks";
    //佣兵属性
    private static string BIN_FILE_ARCHIVE_MERCENARY = "Datas/bin_archive_mercenary";
    //武器属性
    private static string BIN_FILE_ARCHIVE_WEAPON = "Datas/bin_archive_weapons";
    //道具属性
    private static string BIN_FILE_ARCHIVE_PROP = "Datas/bin_archive_props";
    //玩家皮肤属性
    private static string BIN_FILE_ARCHIVE_SKIN = "Datas/bin_archive_skins";

    //装备属性
    private static string BIN_FILE_ARCHIVE_EQUIP = "Datas/bin_archive_equip";

    //关卡属性
    private static string BIN_FILE_ARCHIVE_LEVEL = "Datas/bin_archive_levels";
    //新手引导属性
    private static string BIN_FILE_ARCHIVE_TUTORIAL = "Datas/bin_archive_tutorials";

    //每日奖励属性
    private static string BIN_FILE_ARCHIVE_DAILY = "Datas/bin_archive_dailys";

    //兑换码
    private static string BIN_FILE_ARCHIVE_REDEEM = "Datas/bin_archive_redeems";

    //剧情对话框
    private static string BIN_FILE_ARCHIVE_DAILOGUE = "Datas/bin_archive_dailogues";

    //副本
    private static string BIN_FILE_ARCHIVE_DUNGEON = "Datas/bin_archive_dungeon";
    //副本奖励
    private static string BIN_FILE_ARCHIVE_DUNGEON_REWARD = "Datas/bin_archive_dungeonreward";

    //抽奖
    private static string BIN_FILE_ARCHIVE_LOTTERY = "Datas/bin_archive_lottery";

    //VIP
    private static string BIN_FILE_ARCHIVE_VIP = "Datas/bin_archive_vip";
    //月卡
    private static string BIN_FILE_ARCHIVE_MONTH_CARD = "Datas/bin_archive_month_card";

    //数据统计
    private static string BIN_FILE_ARCHIVE_ANALYSE = "Datas/bin_archive_analyse";


    //玩家存档数据
    private PlayerArchive playerArchive = null;
    /// <summary>
    /// Absolute path of the main save file, built when an instance is constructed because it
    /// includes Application.persistentDataPath. SaveLocalArchive writes it and LoadPlayerArchive
    /// reads it first.
    /// </summary>
    private string BIN_FILE_ARCHIVE_LOCAL = Application.persistentDataPath + "/bin_local";

    /// <summary>
    /// Backup save path. SaveLocalArchiveBackup writes the same encrypted content here. When the
    /// main file fails to load, LoadPlayerArchive copies this file over the main one and retries.
    /// </summary>
    private string BIN_FILE_ARCHIVE_LOCAL_BACKUP = Application.persistentDataPath + "/bin_local_bk";

    #endregion

    /// <summary>
    /// Does no work itself; nothing is read until LoadData is called.
    /// </summary>
    public DataArchiveLoader()
    {
    }

    #region 加载设定数据

    /// <summary>
    /// 加载数据文件
    /// </summary>
    public void LoadData()
    {        
        // Every configuration table is loaded before the player archive at the end, so the archive
        // and its update pass run with the DataCenter tables already filled. Most loaders clear
        // their own collection first, so a second LoadData call rebuilds those tables instead of
        // appending to them.
        LoadPropDatas();
        LoadRandomBoxDatas();

        LoadRoleDatas();
        LoadEnemyDatas();
        LoadPlayerSkinDatas();
        LoadEquipDatas();
        LoadPackDatas();

        LoadMercDatas();
        LoadMercSkillDatas();
        LoadWeaponDatas();
        LoadWeaponStarDatas();
        LoadWeaponStarUpPriceDatas();
        LoadShopWeaponDatas();
        LoadWeaponFragmentDatas();

        LoadLevelDatas();
        LoadTaskDatas();
        LoadTutorialDatas();
        LoadDailyDatas();
        LoadRedeemDatas();
        LoadDailogueDatas();
        LoadSpeakerDatas();

        LoadPayDatas();

        LoadDungeonDatas();
        LoadDungeonRewardDatas();

        LoadLotteryDatas();
        LoadJackpotSingleDatas();
        LoadJackpotAdvDatas();

        LoadVipDatas();
        LoadMonthCardDatas();

        LoadHotSellDatas();
        LoadChooseCardDatas();

        //玩家数据
        LoadPlayerArchive();
    }

    /// <summary>
    /// 加载道具设定
    /// </summary>
    private void LoadPropDatas()
    {
        // Pattern shared by the table loaders: log, clear the target collection, load a TextAsset
        // from Resources by its path without extension, parse the text as a JSON array, and turn
        // each element into a data object. The asset must exist under a Resources folder at this
        // path, since its text is read straight after loading.
        Debug.Log("加载道具设定！+");

        // Clearing first means that after the loop the table holds only the rows of the current
        // file.
        DataCenter.instance.PropDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_PROP, typeof(TextAsset));
        // JSON.Parse is SimpleJSON's parser. The top level is expected to be an array, which is
        // read through AsArray below.
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            PropData data = new PropData();
            data.ParseData(settingList[i]);
            // Each row is added under its ID rather than assigned, so IDs must be unique within
            // the file.
            DataCenter.instance.PropDatas.Add(data.ID, data);
        }

        Debug.Log("加载道具设定！-");
    }

    /// <summary>
    /// 加载随机道具箱设定
    /// </summary>
    private void LoadRandomBoxDatas()
    {
        Debug.Log("加载随机道具箱设定！+");

        // Random box settings have their own collection, separate from PropDatas, and are rebuilt
        // from scratch on each call.
        DataCenter.instance.RandomBoxDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_RANDOM_BOX, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            RandomBoxData data = new RandomBoxData();
            data.ParseData(settingList[i]);
            // Keyed by ID like the prop table. Because the two tables are separate collections, an
            // ID only has to be unique within this file.
            DataCenter.instance.RandomBoxDatas.Add(data.ID, data);
        }

        Debug.Log("加载随机道具箱设定！-");
    }

    /// <summary>
    /// 加载主角属性设定
    /// </summary>
    private void LoadRoleDatas()
    {
        Debug.Log("加载主角属性设定！+");

        // The role table is cleared and rebuilt, so its entries always come from the current
        // asset.
        DataCenter.instance.RoleDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ROLE, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for(int i = 0; i < settingList.Count; i++)
        {
            RoleData data = new RoleData();
            data.ParseData(settingList[i]);
            // Role rows are keyed by Level rather than by an ID, so each level number may appear
            // only once in the file, and lookups into RoleDatas go by level.
            DataCenter.instance.RoleDatas.Add(data.Level, data);
        }

        Debug.Log("加载主角属性设定！-");
    }

    /// <summary>
    /// 加载敌人皮肤设定
    /// </summary>
    private void LoadEnemyDatas()
    {
        Debug.Log("加载敌人皮肤设定！+");

        DataCenter.instance.EnemySkinDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_SKIN_ENEMY, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            EnemySkinData data = new EnemySkinData();
            data.ParseData(settingList[i]);
            // Enemy skin rows are keyed by ID, and each ID may appear only once in the file.
            DataCenter.instance.EnemySkinDatas.Add(data.ID, data);
        }

        Debug.Log("加载敌人皮肤设定！-");
    }

    /// <summary>
    /// 加载玩家皮肤设定
    /// </summary>
    private void LoadPlayerSkinDatas()
    {
        Debug.Log("加载玩家皮肤设定！+");

        DataCenter.instance.PlayerSkinDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_SKIN_PLAYER, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            PlayerSkinData data = new PlayerSkinData();
            data.ParseData(settingList[i]);
            // Player skin settings are keyed by ID. These are the configuration rows; the player's
            // own skin state is loaded separately into playerArchive.SkinDatas.
            DataCenter.instance.PlayerSkinDatas.Add(data.ID, data);
        }

        Debug.Log("加载玩家皮肤设定！-");
    }

    /// <summary>
    /// 加载主角装备设定
    /// </summary>
    private void LoadEquipDatas()
    {
        Debug.Log("加载主角装备设定！+");

        DataCenter.instance.EquipDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_EQUIP, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            EquipData data = new EquipData();
            data.ParseData(settingList[i]);
            // Equipment rows are keyed by ID, and each ID may appear only once in the equipment
            // file.
            DataCenter.instance.EquipDatas.Add(data.ID, data);
        }

        Debug.Log("加载主角装备设定！-");
    }

    /// <summary>
    /// 加载礼包设定
    /// </summary>
    private void LoadPackDatas()
    {
        Debug.Log("加载礼包设定！+");

        DataCenter.instance.PackDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_PACK, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            PackData data = new PackData();
            data.ParseData(settingList[i]);
            // Pack rows are keyed by ID, and each ID may appear only once in the pack file.
            DataCenter.instance.PackDatas.Add(data.ID, data);
        }

        Debug.Log("加载礼包设定！-");
    }


    /// <summary>
    /// 加载佣兵基础设定
    /// </summary>
    private void LoadMercDatas()
    {
        Debug.Log("加载佣兵基础设定！+");

        DataCenter.instance.MercDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_MERCENARY, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for(int i = 0; i < settingList.Count; i++)
        {
            MercData data = new MercData();
            data.ParseData(settingList[i]);
            // Mercenary base rows are keyed by ID. The player's own mercenaries are keyed by SeqID
            // in the archive, which is a different key space.
            DataCenter.instance.MercDatas.Add(data.ID, data);
        }

        Debug.Log("加载佣兵基础设定！-");
    }

    /// <summary>
    /// 加载佣兵技能设定
    /// </summary>
    private void LoadMercSkillDatas()
    {
        Debug.Log("加载佣兵技能设定！+");

        DataCenter.instance.MercSkillDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_MERC_SKILL, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            MercSkillData data = new MercSkillData();
            data.ParseData(settingList[i]);
            // Mercenary skill rows are keyed by ID in their own collection, separate from the
            // mercenary base table.
            DataCenter.instance.MercSkillDatas.Add(data.ID, data);
        }

        Debug.Log("加载佣兵技能设定！-");
    }

    /// <summary>
    /// 加载武器基础设定
    /// </summary>
    private void LoadWeaponDatas()
    {
        Debug.Log("加载武器基础设定！+");

        DataCenter.instance.WeaponDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_WEAPON, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            WeaponData data = new WeaponData();
            data.ParseData(settingList[i]);
            // Weapon base rows are keyed by WeaponBaseID. The star-up price table below uses the
            // same field as its key, so the two tables line up by base weapon.
            DataCenter.instance.WeaponDatas.Add(data.WeaponBaseID, data);
        }

        Debug.Log("加载武器基础设定！-");
    }

    /// <summary>
    /// 加载武器星级设定
    /// </summary>
    private void LoadWeaponStarDatas()
    {
        Debug.Log("加载武器星级设定！+");

        DataCenter.instance.WeaponStarDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_WEAPONS_STAR, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            // One element of the star file describes a weapon across all its star levels, so it is
            // kept and parsed several times below.
            JSONNode itemNode = settingList[i];

            //解析十级属性
            for (int j = 1; j <= 10; j ++)
            {
                WeaponStarData data = new WeaponStarData();
                // ParseData is given the row and a star number from 1 to 10 and yields one
                // WeaponStarData per level. For example, three rows in the file give thirty
                // entries in WeaponStarDatas.
                data.ParseData(itemNode, j);

                // Entries are keyed by WeaponID as ParseData sets it for star j. That value must
                // therefore differ across the ten levels of a row and across rows, or the keyed
                // Add meets a repeated key.
                DataCenter.instance.WeaponStarDatas.Add(data.WeaponID, data);
            }
        }

        Debug.Log("加载武器星级设定！-");
    }

    /// <summary>
    /// 加载武器一键进阶价格设定
    /// </summary>
    private void LoadWeaponStarUpPriceDatas()
    {
        Debug.Log("加载武器一键进阶价格设定！+");

        DataCenter.instance.WeaponStarUpPriceDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_WEAPON_STARUP_PRICE, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            WeaponStarUpPriceData data = new WeaponStarUpPriceData();
            data.ParseData(settingList[i]);
            // Keyed by WeaponBaseID, the same key used by WeaponDatas, so one price row belongs to
            // each base weapon.
            DataCenter.instance.WeaponStarUpPriceDatas.Add(data.WeaponBaseID, data);
        }

        Debug.Log("加载武器一键进阶价格设定！-");
    }

    /// <summary>
    /// 加载商店武器设定
    /// </summary>
    private void LoadShopWeaponDatas()
    {
        Debug.Log("加载商店武器设定！+");

        DataCenter.instance.ShopWeaponDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_WEAPONS_SHOP, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            ShopWeaponData data = new ShopWeaponData();
            data.ParseData(settingList[i]);

            // Shop entries are keyed by WeaponID, so a weapon can be listed only once in the shop
            // table.
            DataCenter.instance.ShopWeaponDatas.Add(data.WeaponID, data);
        }

        Debug.Log("加载商店武器设定！-");
    }

    /// <summary>
    /// 加载武器碎片设定
    /// </summary>
    private void LoadWeaponFragmentDatas()
    {
        Debug.Log("加载武器碎片设定！+");

        DataCenter.instance.WeaponFragmentDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_WEAPONS_FRAGMENT, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            WeaponFragmentData data = new WeaponFragmentData();
            data.ParseData(settingList[i]);

            // Fragment rows are keyed by ID, and each ID may appear only once in the fragment
            // file.
            DataCenter.instance.WeaponFragmentDatas.Add(data.ID, data);
        }

        Debug.Log("加载武器碎片设定！-");
    }

    /// <summary>
    /// 加载关卡设定
    /// </summary>
    private void LoadLevelDatas()
    {
        Debug.Log("加载关卡设定！+");

        DataCenter.instance.LevelDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_LEVEL, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            LevelData data = new LevelData();
            data.ParseData(settingList[i]);
            // Level rows are keyed by ID. The player's progress on levels is loaded separately
            // into playerArchive.LevelDatas.
            DataCenter.instance.LevelDatas.Add(data.ID, data);
        }

        Debug.Log("加载关卡设定！-");
    }

    /// <summary>
    /// 加载任务设定
    /// </summary>
    private void LoadTaskDatas()
    {
        Debug.Log("加载任务设定！+");

        DataCenter.instance.TaskDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_TASK, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            TaskData data = new TaskData();
            data.ParseData(settingList[i]);
            // Task configuration rows are keyed by ID. The player's task state lives in
            // playerArchive.TaskDatas.
            DataCenter.instance.TaskDatas.Add(data.ID, data);
        }

        Debug.Log("加载任务设定！-");
    }

    /// <summary>
    /// 加载新手引导设定
    /// </summary>
    private void LoadTutorialDatas()
    {
        Debug.Log("加载新手引导设定！+");

        DataCenter.instance.TutorialDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_TUTORIAL, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            TutorialData data = new TutorialData();
            data.ParseData(settingList[i]);
            // Tutorial rows are keyed by their dataKey object rather than a plain ID, so lookups
            // depend on how that key type compares for equality.
            DataCenter.instance.TutorialDatas.Add(data.dataKey, data);
        }

        Debug.Log("加载新手引导设定！-");
    }

    /// <summary>
    /// 加载每日礼包设定
    /// </summary>
    private void LoadDailyDatas()
    {
        Debug.Log("加载每日礼包设定！+");

        DataCenter.instance.DailyDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_DAILY_GIFT, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            DailyData data = new DailyData();
            data.ParseData(settingList[i]);
            // Daily rows are also keyed by a dataKey object. The archive side keys DailyDatas by a
            // DailyKey rebuilt from each record.
            DataCenter.instance.DailyDatas.Add(data.dataKey, data);
        }

        Debug.Log("加载每日礼包设定！-");
    }

    /// <summary>
    /// 加载兑换码设定
    /// </summary>
    private void LoadRedeemDatas()
    {
        Debug.Log("加载兑换码设定！+");

        DataCenter.instance.RedeemDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_REDEEM, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            RedeemData data = new RedeemData();
            data.ParseData(settingList[i]);
            // Redeem rows are keyed by the code text itself, so lookup is by the exact code string
            // and each code may appear only once.
            DataCenter.instance.RedeemDatas.Add(data.Code, data);
        }

        Debug.Log("加载兑换码设定！-");
    }

    /// <summary>
    /// 加载剧情对话框设定
    /// </summary>
    private void LoadDailogueDatas()
    {
        Debug.Log("加载剧情对话框设定！+");

        DataCenter.instance.DailogueDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_DAILOGUE, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            DailogueData data = new DailogueData();
            data.ParseData(settingList[i]);
            // Dailogue rows are keyed by ID. Speaker rows are loaded into a separate table keyed
            // by SpeakerID.
            DataCenter.instance.DailogueDatas.Add(data.ID, data);
        }

        Debug.Log("加载剧情对话框设定！-");
    }

    /// <summary>
    /// 加载剧情对话框人物索引设定
    /// </summary>
    private void LoadSpeakerDatas()
    {
        Debug.Log("加载剧情对话框人物索引设定！+");

        DataCenter.instance.SpeakerDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_SPEAKER, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            SpeakerData data = new SpeakerData();
            data.ParseData(settingList[i]);
            // Speaker rows are keyed by SpeakerID rather than ID, and each speaker may appear only
            // once.
            DataCenter.instance.SpeakerDatas.Add(data.SpeakerID, data);
        }

        Debug.Log("加载剧情对话框人物索引设定！-");
    }

    /// <summary>
    /// 加载计费设定
    /// </summary>
    private void LoadPayDatas()
    {
        Debug.Log("加载计费设定！+");

        DataCenter.instance.PayDatas.Clear();

        //获取可加载的计费配置
        List<string> fileNames = GetPaySDKNames();

        // One pay table is loaded for each SDK id. For example, ids "1" and "5" give
        // Datas/bin_pays1 and Datas/bin_pays5, and PayDatas ends with two entries under those
        // names.
        for (int i = 0; i < fileNames.Count; i ++)
        {
            string fileName = fileNames[i];
            Debug.Log("计费配置加载中+" + fileName);

            // A fresh dictionary is made for each file, so pay IDs only need to be unique within
            // one file. A repeated ID in the same file makes Dictionary.Add throw.
            Dictionary<string, PayData> payDatas = new Dictionary<string, PayData>();

            TextAsset jsonAssets = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
            //如果SDK计费文件不存在则使用通用文件
            if (jsonAssets == null)
            {
                // Fallback to the common table. The rows are still stored under the SDK file name,
                // so in the example above, if bin_pays5 is absent, the key Datas/bin_pays5 maps to
                // the rows of Datas/bin_pays0.
                jsonAssets = (TextAsset)Resources.Load(GetComPayConfig(), typeof(TextAsset));
                Debug.Log("使用通用计费文件！");
            }

            JSONNode SettingNode = JSON.Parse(jsonAssets.text);

            JSONArray settingList = SettingNode.AsArray;
            for (int j = 0; j < settingList.Count; j++)
            {
                PayData data = new PayData();
                data.ParseData(settingList[j]);
                payDatas.Add(data.ID, data);
            }

            // PayDatas is keyed by file name. Duplicate ids from GetSDKIDs would produce the same
            // name twice and a second Add under it.
            DataCenter.instance.PayDatas.Add(fileName, payDatas);

            Debug.Log("计费配置加载中-" + fileName);
        }

        Debug.Log("加载计费设定！-");
    }

    /// <summary>
    /// Resource path of the shared pay table that LoadPayDatas uses when an SDK-specific file is
    /// absent.
    /// </summary>
    public string GetComPayConfig()
    {
        return "Datas/bin_pays0";
    }

    /// <summary>
    /// 获取计费配置名
    /// </summary>
    public List<string> GetPaySDKNames()
    {
        // Each file name is the pay prefix with an SDK id appended, in the order GetSDKIDs returns
        // them. No check is made here that the asset exists; LoadPayDatas handles a missing asset
        // by falling back to the common file.
        List<string> ids = AtomAppUtil.Instance.GetSDKIDs();
        List<string> fileNames = new List<string>();
        for (int i = 0; i < ids.Count; i ++)
        {
            string id = ids[i];
            //结合获取文件名
            string fileName = BIN_FILE_PAY + id;
            Debug.Log("可加载计费文件=" + fileName);
            fileNames.Add(fileName);
        }

        return fileNames;
    }

    public string GetPaySDKName3rd()
    {
        // Builds a name in the same form as the PayDatas keys, using the id from GetSDKID3rd. It
        // matches a loaded table only if that id is also among those returned by GetSDKIDs.
        string fileName = BIN_FILE_PAY + AtomAppUtil.Instance.GetSDKID3rd();
        return fileName;
    }

    public string GetPaySDKName()
    {
        // Same as GetPaySDKName3rd but with the id from GetSDKID. It names a loaded PayDatas entry
        // only when that id was part of GetSDKIDs during LoadPayDatas.
        string fileName = BIN_FILE_PAY + AtomAppUtil.Instance.GetSDKID();
        return fileName;
    }

    /// <summary>
    /// 加载副本设定
    /// </summary>
    private void LoadDungeonDatas()
    {
        Debug.Log("加载副本设定！+");

        DataCenter.instance.DungeonDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_DUNGEON, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            DungeonData data = new DungeonData();
            data.ParseData(settingList[i]);
            // Dungeon rows are keyed by the full dataKey. The count table built next is keyed by
            // dataKey.ID only, so several rows may share one dungeon ID.
            DataCenter.instance.DungeonDatas.Add(data.dataKey, data);
            //解析副本开启区间数据
            ParseDungeonCountData(data);
        }

        Debug.Log("加载副本设定！-");
    }

    private void ParseDungeonCountData(DungeonData dungeonData)
    {
        // Looks up any existing count entry for this dungeon ID. The first row for an ID creates
        // the entry from that row, and every later row with the same ID only increments
        // RoundCount. Example: rows A, A, A leave one entry for A whose RoundCount is two more
        // than CreateData set it to.
        DungeonCountData countData = DataCenter.instance.GetDungeonCountData(dungeonData.dataKey.ID, false);
        if (countData != null)
        {
            countData.RoundCount++;
        }
        else
        {
            countData = new DungeonCountData();
            countData.CreateData(dungeonData);
            DataCenter.instance.DungeonCountDatas.Add(dungeonData.dataKey.ID, countData);
        }
    }

    /// <summary>
    /// 加载副本奖励设定
    /// </summary>
    private void LoadDungeonRewardDatas()
    {
        Debug.Log("加载副本奖励设定！+");

        DataCenter.instance.DungeonRewardDatas.Clear();
        // The flat reward table and the grouped lists are cleared together so that both are
        // rebuilt from the same file.
        DataCenter.instance.DungeonRewardLists.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_DUNGEON_REWARD, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        // A placeholder that is replaced on the first row, because dungeonId starts as null and so
        // differs from any non-null ID.
        DungeonRewardList rewardList = new DungeonRewardList();
        string dungeonId = null;
        for (int i = 0; i < settingList.Count; i++)
        {
            DungeonRewardData data = new DungeonRewardData();
            data.ParseData(settingList[i]);
            // The flat table is keyed by the full dataKey, so one dungeon may have many reward
            // rows.
            DataCenter.instance.DungeonRewardDatas.Add(data.dataKey, data);

            //副本奖励转为结构列表，用于界面显示
            if (dungeonId != data.dataKey.ID)
            {
                // A new list starts whenever the ID changes from the previous row, so the rows of
                // one dungeon must sit next to each other in the file. Example: IDs A, A, B give
                // list A with two items and list B with one, while A, B, A would try to add a
                // second list under A.
                dungeonId = data.dataKey.ID;
                rewardList = new DungeonRewardList();
                rewardList.ID = dungeonId;
                DataCenter.instance.DungeonRewardLists.Add(rewardList.ID, rewardList);
            }

            // The row joins the current group, which is either the list just registered or the one
            // opened by an earlier row with the same ID.
            rewardList.ItemDatas.Add(data);           
        }

        Debug.Log("加载副本奖励设定！-");
    }

    /// <summary>
    /// 加载抽奖设定
    /// </summary>
    private void LoadLotteryDatas()
    {
        Debug.Log("加载抽奖设定！+");

        DataCenter.instance.LotteryDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_LOTTERY, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            LotteryData data = new LotteryData();
            data.ParseData(settingList[i]);
            // Lottery rows are added without a key, one entry per row, so no ID has to be unique
            // in this file.
            DataCenter.instance.LotteryDatas.Add(data);
        }

        Debug.Log("加载抽奖设定！-");
    }

    /// <summary>
    /// 加载单抽奖池设定
    /// </summary>
    private void LoadJackpotSingleDatas()
    {
        Debug.Log("加载单抽奖池设定！+");

        DataCenter.instance.JackpotSingleDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_JACKPOT_SINGLE, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            JackpotSingleData data = new JackpotSingleData();
            data.ParseData(settingList[i]);
            // Single-draw pool rows are keyed by ID, in a collection separate from the ten-draw
            // pool.
            DataCenter.instance.JackpotSingleDatas.Add(data.ID, data);
        }

        Debug.Log("加载单抽奖池设定！-");
    }

    /// <summary>
    /// 加载十连抽奖池设定
    /// </summary>
    private void LoadJackpotAdvDatas()
    {
        Debug.Log("加载十连抽奖池设定！+");

        DataCenter.instance.JackpotAdvDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_JACKPOT_ADV, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            JackpotAdvData data = new JackpotAdvData();
            data.ParseData(settingList[i]);
            // Ten-draw pool rows are keyed by ID, and each ID may appear only once in this file.
            DataCenter.instance.JackpotAdvDatas.Add(data.ID, data);
        }

        Debug.Log("加载十连抽奖池设定！-");
    }

    /// <summary>
    /// 加载Vip设定
    /// </summary>
    private void LoadVipDatas()
    {
        Debug.Log("加载VIP设定！+");

        DataCenter.instance.VipDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_VIP, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            VipData data = new VipData();
            data.ParseData(settingList[i]);
            // VIP rows are added without a key, one entry per row of the file.
            DataCenter.instance.VipDatas.Add(data);
        }

        Debug.Log("加载VIP设定！-");
    }

    /// <summary>
    /// 加载月卡设定
    /// </summary>
    private void LoadMonthCardDatas()
    {
        Debug.Log("加载月卡设定！+");

        // This loader clears nothing first. The single MonthCard value is overwritten for each
        // row, so the last row of the file wins, and an empty array leaves the previous value in
        // place.
        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_MONTH_CARD, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            MonthCardData data = new MonthCardData();
            data.ParseData(settingList[i]);
            DataCenter.instance.MonthCard = data;
        }

        Debug.Log("加载月卡设定！-");
    }

    /// <summary>
    /// 加载限时特惠设定
    /// </summary>
    private void LoadHotSellDatas()
    {
        Debug.Log("加载限时特惠设定！+");

        DataCenter.instance.HotSellDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_HOT_SELL, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            HotSellData data = new HotSellData();
            data.ParseData(settingList[i]);
            // Hot-sell rows are added without a key, one entry per row of the file.
            DataCenter.instance.HotSellDatas.Add(data);
        }

        Debug.Log("加载限时特惠设定！-");
    }

    /// <summary>
    /// 加载过关抽卡设定
    /// </summary>
    private void LoadChooseCardDatas()
    {
        Debug.Log("加载过关抽卡设定！+");

        DataCenter.instance.ChooseCardDatas.Clear();

        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_CHOOSE_CARD, typeof(TextAsset));
        JSONNode SettingNode = JSON.Parse(jsonAssets.text);

        JSONArray settingList = SettingNode.AsArray;
        for (int i = 0; i < settingList.Count; i++)
        {
            ChooseCardData data = new ChooseCardData();
            data.ParseData(settingList[i]);
            // Choose-card rows are added without a key, one entry per row of the file.
            DataCenter.instance.ChooseCardDatas.Add(data);
        }

        Debug.Log("加载过关抽卡设定！-");
    }
    #endregion

    #region 加载玩家存档

    /// <summary>
    /// 加载玩家存档
    /// </summary>
    private void LoadPlayerArchive()
    {
        // Recovery order is the main save, then the backup copied over the main file, then the
        // bundled defaults. UpateArchiveVersion then runs on whichever archive was loaded,
        // including the defaults.
        Debug.Log("加载玩家存档！+");

        //先尝试读取本地存档
        bool isLoad = LoadPlayerArchive(BIN_FILE_ARCHIVE_LOCAL);
        // A false result covers a missing file, a read error, empty content, a decryption
        // exception and unparseable JSON.
        if (!isLoad)
        {
            Debug.Log("玩家本地存档加载失败！");

            //如果主文件读取失败，则尝试读取备份文件
            if (File.Exists(BIN_FILE_ARCHIVE_LOCAL_BACKUP))
            {
                Debug.Log("尝试迁移备份存档！");
                // The backup overwrites the main save file in place before it is read. After this
                // step both files hold the backup's content, and the main file's earlier content
                // is gone whether or not the retry succeeds.
                File.Copy(BIN_FILE_ARCHIVE_LOCAL_BACKUP, BIN_FILE_ARCHIVE_LOCAL, true);

                //迁移备份文件到本地
                isLoad = LoadPlayerArchive(BIN_FILE_ARCHIVE_LOCAL);
                if (isLoad)
                {
                    Debug.Log("备份存档读取成功！");
                }
                else
                {
                    // The copied backup could not be read either, so isLoad stays false and the
                    // defaults are used next.
                    Debug.LogError("备份存档读取失败！");
                }
            }
        }

        //如果读取备份还失败，则从只读文件夹读取
        if (!isLoad)
        {
            // Reached when neither file loaded, including a first run with no save files. It fills
            // the fresh PlayerArchive created by the last LoadPlayerArchive(string) call, so
            // nothing from a failed attempt is mixed in.
            ReadOnlyArchive();
        }

        //更新玩家存档版本
        UpateArchiveVersion();

        Debug.Log("加载玩家存档！-");
    }

    /// <summary>
    /// 加载玩家存档
    /// </summary>
    private bool LoadPlayerArchive(string archiveFile)
    {
        // Each attempt starts from a new PlayerArchive and publishes it to DataCenter at once, so
        // the next attempt discards a failed or partial read instead of merging with it.
        playerArchive = new PlayerArchive();
        DataCenter.instance.PlayerArchive = playerArchive;

        bool isLoad = false;
        // File.Exists is checked first, so a missing file counts as a failed load instead of
        // raising an exception when it is opened.
        if (File.Exists(archiveFile) && ReadLocalArchive(archiveFile))
        {
            isLoad = true;
        }

        return isLoad;
    }

    /// <summary>
    /// 从本地存档读取数据
    /// </summary>
    private bool ReadLocalArchive(string archiveFile)
    {
        // Returns false only for failures that happen before the JSON tree is available: a read
        // error, empty text, a decryption exception or a null parse result. Once the tree is
        // parsed, each section is read in turn and the method returns true.
        Debug.Log("从本地文件中读取存档 +！" + archiveFile);

        string content = string.Empty;
        //直接读取文件夹文件
        StreamReader sr = File.OpenText(archiveFile);
        // The reader is disposed in finally, whether the read succeeds or fails.
        try
        {
            content = sr.ReadToEnd();
        }
        catch (System.Exception e)
        {
            Debug.LogError("本地存档文件读取错误！" + e.ToString());
            // Returning inside catch still runs the finally block, so the reader is closed on this
            // path too.
            return false;
        }
        finally
        {
            sr.Dispose();
        }

        // Empty content is checked before decryption, so a zero-length file is rejected without
        // calling the decrypter.
        if (string.IsNullOrEmpty(content))
        {
            Debug.LogError("本地存档数据为空错误！");
            return false;
        }

        try
        {
            // The file holds the encrypted form that SaveLocalArchive writes through the same
            // DataEncrypt instance, and decryption must give back the JSON text.
            content = DataEncrypt.instance.DecryptData(content);
        }
        catch(System.Exception e)
        {
            Debug.LogError("本地存档文件解密错误！" + e.ToString());
            // Any exception from decryption counts as a failed load, which sends LoadPlayerArchive
            // on to the backup.
            return false;
        }

        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.LogError("本地存档数据解析错误！");
            // A null root is treated as a parse failure and ends the attempt before any section is
            // read.
            return false;
        }

        //玩家属性
        JSONArray jsonArray = root[BIN_FILE_ARCHIVE_ROLE].AsArray;
        // Each section is looked up by the same path string that names its bundled default asset.
        // A section with entries restores the saved data, and an empty one is filled from the
        // default asset of that path, one section at a time. Example: a save with role data but an
        // empty task array keeps the saved role and takes the default task list.
        if (jsonArray.Count > 0)
        {
            ParseRoleDataArchive(jsonArray);
        }
        else
        {
            // Runs whenever the saved role section has no entries, and the bundled role archive
            // supplies the starting values.
            Debug.Log("首次读取本地存档，加载只读玩家基本属性存档！");
            //从只读文件中读取生存数据
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_ROLE, typeof(TextAsset));
            // The string overload parses the bundled text and then passes the array to the same
            // parser used for saved data.
            ParseRoleDataArchive(jsonAssets.text);
        }

        //任务属性
        jsonArray = root[BIN_FILE_ARCHIVE_TASK].AsArray;
        if (jsonArray.Count > 0)
        {
            // Saved tasks replace the task list wholesale, because the array parser clears
            // TaskDatas before adding.
            ParseTaskDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读任务存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_TASK, typeof(TextAsset));
            ParseTaskDataArchive(jsonAssets.text);
        }

        //佣兵属性
        jsonArray = root[BIN_FILE_ARCHIVE_MERCENARY].AsArray;
        if (jsonArray.Count > 0)
        {
            // Saved mercenaries are restored keyed by SeqID; an empty section falls back to the
            // bundled mercenary defaults.
            ParseMercDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读佣兵属性存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_MERCENARY, typeof(TextAsset));
            ParseMercDataArchive(jsonAssets.text);
        }

        //武器属性
        jsonArray = root[BIN_FILE_ARCHIVE_WEAPON].AsArray;
        if (jsonArray.Count > 0)
        {
            // Saved weapons are restored keyed by SeqID; an empty section falls back to the
            // bundled weapon defaults.
            ParseWeaponDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读武器属性存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_WEAPON, typeof(TextAsset));
            ParseWeaponDataArchive(jsonAssets.text);
        }

        //道具列表
        jsonArray = root[BIN_FILE_ARCHIVE_PROP].AsArray;
        if (jsonArray.Count > 0)
        {
            ParsePropDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读道具属性存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_PROP, typeof(TextAsset));
            ParsePropDataArchive(jsonAssets.text);
        }

        //玩家皮肤属性
        jsonArray = root[BIN_FILE_ARCHIVE_SKIN].AsArray;
        if (jsonArray.Count > 0)
        {
            ParsePlayerSkinDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读皮肤属性存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_SKIN, typeof(TextAsset));
            ParsePlayerSkinDataArchive(jsonAssets.text);
        }

        //关卡属性
        jsonArray = root[BIN_FILE_ARCHIVE_LEVEL].AsArray;
        if (jsonArray.Count > 0)
        {
            // Saved level progress replaces the whole level list; an empty section takes the
            // bundled level defaults.
            ParseLevelDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读关卡存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_LEVEL, typeof(TextAsset));
            ParseLevelDataArchive(jsonAssets.text);
        }

        //新手引导属性
        jsonArray = root[BIN_FILE_ARCHIVE_TUTORIAL].AsArray;
        if (jsonArray.Count > 0)
        {
            ParseTutorialDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读新手引导存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_TUTORIAL, typeof(TextAsset));
            ParseTutorialDataArchive(jsonAssets.text);
        }

        //每日奖励属性
        jsonArray = root[BIN_FILE_ARCHIVE_DAILY].AsArray;
        if (jsonArray.Count > 0)
        {
            ParseDailyDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读每日奖励存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_DAILY, typeof(TextAsset));
            ParseDailyDataArchive(jsonAssets.text);
        }

        //兑换码属性
        jsonArray = root[BIN_FILE_ARCHIVE_REDEEM].AsArray;
        if (jsonArray.Count > 0)
        {
            ParseRedeemDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读兑换码存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_REDEEM, typeof(TextAsset));
            ParseRedeemDataArchive(jsonAssets.text);
        }

        //剧情对话框属性
        jsonArray = root[BIN_FILE_ARCHIVE_DAILOGUE].AsArray;
        if (jsonArray.Count > 0)
        {
            ParseDailogueDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读剧情对话框存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_DAILOGUE, typeof(TextAsset));
            ParseDailogueDataArchive(jsonAssets.text);
        }

        //副本属性
        jsonArray = root[BIN_FILE_ARCHIVE_DUNGEON].AsArray;
        if (jsonArray.Count > 0)
        {
            // Dungeon and dungeon reward state are separate sections, so one can come from the
            // save while the other falls back to defaults.
            ParseDungeonDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读副本存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_DUNGEON, typeof(TextAsset));
            ParseDungeonDataArchive(jsonAssets.text);
        }

        //副本奖励属性
        jsonArray = root[BIN_FILE_ARCHIVE_DUNGEON_REWARD].AsArray;
        if (jsonArray.Count > 0)
        {
            ParseDungeonRewardDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读副本奖励存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_DUNGEON_REWARD, typeof(TextAsset));
            ParseDungeonRewardDataArchive(jsonAssets.text);
        }

        //抽卡属性
        jsonArray = root[BIN_FILE_ARCHIVE_LOTTERY].AsArray;
        if (jsonArray.Count > 0)
        {
            // Lottery, VIP and month card sections each hold a single record, so the fallback
            // replaces that record rather than filling a list.
            ParseLotteryDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读抽奖存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_LOTTERY, typeof(TextAsset));
            ParseLotteryDataArchive(jsonAssets.text);
        }

        //Vip属性
        jsonArray = root[BIN_FILE_ARCHIVE_VIP].AsArray;
        if (jsonArray.Count > 0)
        {
            ParseVipDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读Vip存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_VIP, typeof(TextAsset));
            ParseVipDataArchive(jsonAssets.text);
        }

        //月卡属性
        jsonArray = root[BIN_FILE_ARCHIVE_MONTH_CARD].AsArray;
        if (jsonArray.Count > 0)
        {
            ParseMonthCardDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读月卡存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_MONTH_CARD, typeof(TextAsset));
            ParseMonthCardDataArchive(jsonAssets.text);
        }

        //数据统计属性
        jsonArray = root[BIN_FILE_ARCHIVE_ANALYSE].AsArray;
        if (jsonArray.Count > 0)
        {
            // The statistics section is read here but not in ReadOnlyArchive, so only this path
            // can fill AnalyseDatas from a default asset.
            ParseAnalyseDataArchive(jsonArray);
        }
        else
        {
            Debug.Log("首次读取本地存档，加载只读统计存档！");
            TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_ANALYSE, typeof(TextAsset));
            ParseAnalyseDataArchive(jsonAssets.text);
        }

        Debug.Log("从本地文件中读取存档 -！");

        // True is returned after all sections are read, even if some of them came from defaults.
        return true;
    }
    
    /// <summary>
    /// 保存玩家存档
    /// </summary>
    public void SaveLocalArchive()
    {
        // Writes the live archive to the main save path.
        SaveLocalArchive(BIN_FILE_ARCHIVE_LOCAL);
    }

    /// <summary>
    /// 保存玩家备份存档
    /// </summary>
    public void SaveLocalArchiveBackup()
    {
        // Writes the same serialised archive to the backup path. LoadPlayerArchive reads this file
        // only after the main file fails to load.
        SaveLocalArchive(BIN_FILE_ARCHIVE_LOCAL_BACKUP);
    }

    /// <summary>
    /// 保存玩家存档
    /// </summary>
    private void SaveLocalArchive(string archiveFile)
    {
        // Builds one JSON object with a section for each archive type, keyed by the
        // BIN_FILE_ARCHIVE constants, then encrypts its text and writes it. The order of sections
        // in the object does not affect loading, since ReadLocalArchive looks each section up by
        // key.
        Debug.Log("保存存档到本地+！" + archiveFile);

        // JSONClass is SimpleJSON's object node, and each Save helper adds one array under its
        // key.
        JSONClass jsonNode = new JSONClass();

        // Every helper reads playerArchive, so an archive must have been loaded or created through
        // LoadData before saving.
        SaveRoleDataArchive(jsonNode);
        SaveMercDataArchive(jsonNode);
        SaveTaskDataArchive(jsonNode);
        SaveWeaponDataArchive(jsonNode);
        SavePropDataArchive(jsonNode);
        SavePlayerSkinDataArchive(jsonNode);

        SaveLevelDataArchive(jsonNode);
        SaveTutorialDataArchive(jsonNode);
        SaveDailyDataArchive(jsonNode);
        SaveRedeemDataArchive(jsonNode);
        SaveDailogueDataArchive(jsonNode);

        SaveDungeonDataArchive(jsonNode);
        SaveDungeonRewardDataArchive(jsonNode);

        SaveLotteryDataArchive(jsonNode);

        SaveVipDataArchive(jsonNode);
        SaveMonthCardDataArchive(jsonNode);

        SaveAnalyseDataArchive(jsonNode);

        // File.CreateText creates or truncates the file before the content is built. If
        // serialising or encryption throws, the catch only logs and the file is left empty, and
        // ReadLocalArchive later rejects it as empty, which leads LoadPlayerArchive to the backup.
        StreamWriter sw = File.CreateText(archiveFile);
        try
        {
            string content = jsonNode.ToString();
            // With empty content nothing is written, so the file stays at zero length.
            if (content.IsEmptyString())
            {
                Debug.LogError("存档内容为空错误！");
            }
            else
            {
                sw.Write(DataEncrypt.instance.EncryptData(content));
            }
        }
        catch(System.Exception e)
        {
            Debug.LogError("本地存档文件保存错误！" + e.ToString());
        }
        finally
        {
            // Disposing flushes and closes the writer, which is when the buffered encrypted text
            // reaches the file.
            sw.Dispose();
        }

        Debug.Log("保存存档到本地-！");
    }

    /// <summary>
    /// 从只读存档读取数据
    /// </summary>
    private void ReadOnlyArchive()
    {
        // Fills playerArchive from the bundled default assets, one section after another, for a
        // first run or when both save files failed. Unlike ReadLocalArchive it loads no statistics
        // section, so AnalyseDatas stays as the new PlayerArchive left it. Each asset must exist,
        // since its text is read straight after loading.
        Debug.Log("首次读取玩家存档！+");

        //角色属性
        TextAsset jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_ROLE, typeof(TextAsset));
        ParseRoleDataArchive(jsonAssets.text);

        //任务
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_TASK, typeof(TextAsset));
        ParseTaskDataArchive(jsonAssets.text);

        //佣兵
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_MERCENARY, typeof(TextAsset));
        ParseMercDataArchive(jsonAssets.text);

        //武器
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_WEAPON, typeof(TextAsset));
        ParseWeaponDataArchive(jsonAssets.text);

        //道具
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_PROP, typeof(TextAsset));
        ParsePropDataArchive(jsonAssets.text);

        //玩家皮肤
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_SKIN, typeof(TextAsset));
        ParsePlayerSkinDataArchive(jsonAssets.text);

        //关卡
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_LEVEL, typeof(TextAsset));
        ParseLevelDataArchive(jsonAssets.text);

        //新手引导
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_TUTORIAL, typeof(TextAsset));
        ParseTutorialDataArchive(jsonAssets.text);

        //每日奖励
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_DAILY, typeof(TextAsset));
        ParseDailyDataArchive(jsonAssets.text);

        //兑换码
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_REDEEM, typeof(TextAsset));
        ParseRedeemDataArchive(jsonAssets.text);

        //剧情对话框
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_DAILOGUE, typeof(TextAsset));
        ParseDailogueDataArchive(jsonAssets.text);

        //副本
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_DUNGEON, typeof(TextAsset));
        ParseDungeonDataArchive(jsonAssets.text);

        //副本奖励
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_DUNGEON_REWARD, typeof(TextAsset));
        ParseDungeonRewardDataArchive(jsonAssets.text);

        //抽奖
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_LOTTERY, typeof(TextAsset));
        ParseLotteryDataArchive(jsonAssets.text);

        //Vip
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_VIP, typeof(TextAsset));
        ParseVipDataArchive(jsonAssets.text);

        //月卡
        jsonAssets = (TextAsset)Resources.Load(BIN_FILE_ARCHIVE_MONTH_CARD, typeof(TextAsset));
        ParseMonthCardDataArchive(jsonAssets.text);

        Debug.Log("首次读取玩家存档！-");
    }

    /// <summary>
    /// 保存角色属性存档
    /// </summary>
    private void SaveRoleDataArchive(JSONNode jsonNode)
    {
        // The single role record is wrapped in a one-element array so that every section has the
        // array shape that ReadLocalArchive reads and tests with Count.
        JSONArray jsonArray = new JSONArray();
        jsonArray.Add(playerArchive.RoleData.JsonNode());

        jsonNode.Add(BIN_FILE_ARCHIVE_ROLE, jsonArray);
    }

    /// <summary>
    /// 保存任务存档
    /// </summary>
    private void SaveTaskDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();

        // Only the values are written. On load the key is rebuilt from each record's ID, so a
        // record keeps its key across a save and reload only if it is stored under its own ID.
        foreach (string uuid in playerArchive.TaskDatas.Keys)
        {
            TaskDataArchive data = playerArchive.TaskDatas[uuid];
            jsonArray.Add(data.JsonNode());
        }

        jsonNode.Add(BIN_FILE_ARCHIVE_TASK, jsonArray);
    }

    /// <summary>
    /// 保存佣兵属性
    /// </summary>
    private void SaveMercDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();

        // Mercenaries are iterated by key, but the key is rebuilt on load from each record's
        // SeqID.
        foreach (string uuid in playerArchive.MercDatas.Keys)
        {
            MercDataArchive data = playerArchive.MercDatas[uuid];
            jsonArray.Add(data.JsonNode());
        }

        jsonNode.Add(BIN_FILE_ARCHIVE_MERCENARY, jsonArray);
    }

    private void SaveWeaponDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();

        // Weapons are written the same way as mercenaries, and the parse side again keys them by
        // SeqID.
        foreach (string uuid in playerArchive.WeaponDatas.Keys)
        {
            WeaponDataArchive data = playerArchive.WeaponDatas[uuid];
            jsonArray.Add(data.JsonNode());
        }

        jsonNode.Add(BIN_FILE_ARCHIVE_WEAPON, jsonArray);
    }

    private void SavePropDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();

        // Prop records are written as a flat array, and on load they are keyed by each record's
        // ID.
        foreach (string uuid in playerArchive.PropDatas.Keys)
        {
            PropDataArchive data = playerArchive.PropDatas[uuid];
            jsonArray.Add(data.JsonNode());
        }

        jsonNode.Add(BIN_FILE_ARCHIVE_PROP, jsonArray);
    }

    private void SavePlayerSkinDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();

        // Skin records are written as a flat array, and on load they are keyed by each record's
        // ID.
        foreach (string uuid in playerArchive.SkinDatas.Keys)
        {
            PlayerSkinDataArchive data = playerArchive.SkinDatas[uuid];
            jsonArray.Add(data.JsonNode());
        }

        jsonNode.Add(BIN_FILE_ARCHIVE_SKIN, jsonArray);
    }

    /// <summary>
    /// 保存关卡属性
    /// </summary>
    private void SaveLevelDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();

        // Level records are written as a flat array, and on load they are keyed by each record's
        // ID.
        foreach (string uuid in playerArchive.LevelDatas.Keys)
        {
            LevelDataArchive data = playerArchive.LevelDatas[uuid];
            jsonArray.Add(data.JsonNode());
        }

        jsonNode.Add(BIN_FILE_ARCHIVE_LEVEL, jsonArray);
    }

    /// <summary>
    /// 保存新手引导属性
    /// </summary>
    private void SaveTutorialDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();

        // Tutorial records are written as a flat array, and on load they are keyed by each
        // record's ID.
        foreach (string uuid in playerArchive.TutorialDatas.Keys)
        {
            TutorialDataArchive data = playerArchive.TutorialDatas[uuid];
            jsonArray.Add(data.JsonNode());
        }

        jsonNode.Add(BIN_FILE_ARCHIVE_TUTORIAL, jsonArray);
    }

    /// <summary>
    /// 保存每日奖励属性
    /// </summary>
    private void SaveDailyDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();

        // Daily records use a DailyKey object as their key. The key is not written separately; it
        // is rebuilt from each record's dataKey on load.
        foreach (DailyKey dataKey in playerArchive.DailyDatas.Keys)
        {
            DailyDataArchive data = playerArchive.DailyDatas[dataKey];
            jsonArray.Add(data.JsonNode());
        }

        jsonNode.Add(BIN_FILE_ARCHIVE_DAILY, jsonArray);
    }

    /// <summary>
    /// 保存兑换码属性
    /// </summary>
    private void SaveRedeemDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();

        // Redeem records are keyed by their code, and the parse side rebuilds that key from each
        // record's Code.
        foreach (string code in playerArchive.RedeemDatas.Keys)
        {
            RedeemDataArchive data = playerArchive.RedeemDatas[code];
            jsonArray.Add(data.JsonNode());
        }

        jsonNode.Add(BIN_FILE_ARCHIVE_REDEEM, jsonArray);
    }

    /// <summary>
    /// 保存剧情对话框属性
    /// </summary>
    private void SaveDailogueDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();

        // Dailogue records are written as a flat array, and on load they are keyed by each
        // record's ID.
        foreach (string uuid in playerArchive.DailogueDatas.Keys)
        {
            DailogueDataArchive data = playerArchive.DailogueDatas[uuid];
            jsonArray.Add(data.JsonNode());
        }

        jsonNode.Add(BIN_FILE_ARCHIVE_DAILOGUE, jsonArray);
    }

    /// <summary>
    /// 保存副本属性
    /// </summary>
    private void SaveDungeonDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();

        // Dungeon records are written as a flat array, and on load they are keyed by each record's
        // ID.
        foreach (string dataKey in playerArchive.DungeonDatas.Keys)
        {
            DungeonDataArchive data = playerArchive.DungeonDatas[dataKey];
            jsonArray.Add(data.JsonNode());
        }

        jsonNode.Add(BIN_FILE_ARCHIVE_DUNGEON, jsonArray);
    }

    /// <summary>
    /// 保存副本奖励属性
    /// </summary>
    private void SaveDungeonRewardDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();

        // Dungeon reward records use a DungeonKey as their key, rebuilt from each record's dataKey
        // on load.
        foreach (DungeonKey dataKey in playerArchive.DungeonRewardDatas.Keys)
        {
            DungeonRewardDataArchive data = playerArchive.DungeonRewardDatas[dataKey];
            jsonArray.Add(data.JsonNode());
        }

        jsonNode.Add(BIN_FILE_ARCHIVE_DUNGEON_REWARD, jsonArray);
    }

    /// <summary>
    /// 保存抽奖属性
    /// </summary>
    private void SaveLotteryDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();
        // Lottery, VIP and month card are single records like the role. Each is saved as a
        // one-element array and read back by a loop in which the last element wins.
        LotteryDataArchive data = playerArchive.RoleLotteryData;
        jsonArray.Add(data.JsonNode());

        jsonNode.Add(BIN_FILE_ARCHIVE_LOTTERY, jsonArray);
    }

    /// <summary>
    /// 保存Vip属性
    /// </summary>
    private void SaveVipDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();
        VipDataArchive data = playerArchive.RoleVipData;
        jsonArray.Add(data.JsonNode());

        jsonNode.Add(BIN_FILE_ARCHIVE_VIP, jsonArray);
    }

    /// <summary>
    /// 保存月卡属性
    /// </summary>
    private void SaveMonthCardDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();
        MonthCardDataArchive data = playerArchive.RoleMonthCardData;
        jsonArray.Add(data.JsonNode());

        jsonNode.Add(BIN_FILE_ARCHIVE_MONTH_CARD, jsonArray);
    }

    /// <summary>
    /// 保存数据统计属性
    /// </summary>
    private void SaveAnalyseDataArchive(JSONNode jsonNode)
    {
        JSONArray jsonArray = new JSONArray();

        // Statistics records are written as a flat array, and on load they are keyed by each
        // record's ID.
        foreach (string uuid in playerArchive.AnalyseDatas.Keys)
        {
            AnalyseDataArchive data = playerArchive.AnalyseDatas[uuid];
            jsonArray.Add(data.JsonNode());
        }

        jsonNode.Add(BIN_FILE_ARCHIVE_ANALYSE, jsonArray);
    }

    /// <summary>
    /// 解析角色属性存档
    /// </summary>
    private void ParseRoleDataArchive(string content)
    {
        // Shape shared by the string overloads: parse, stop with a log line if SimpleJSON returns
        // null, otherwise hand the array to the array overload. On a null root the current data is
        // left untouched, because clearing happens only in the array overload.
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("玩家存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseRoleDataArchive(jsonArray);
    }

    /// <summary>
    /// 解析角色属性存档
    /// </summary>
    private void ParseRoleDataArchive(JSONArray jsonArray)
    {
        // Each element replaces RoleData, so with several elements the last one wins and an empty
        // array leaves RoleData as it was.
        for (int i = 0; i < jsonArray.Count; i++)
        {
            RoleDataArchive data = new RoleDataArchive();
            data.ParseData(jsonArray[i]);
            playerArchive.RoleData = data;
        }
    }

    /// <summary>
    /// 解析任务存档
    /// </summary>
    private void ParseTaskDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("任务存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseTaskDataArchive(jsonArray);
    }

    private void ParseTaskDataArchive(JSONArray jsonArray)
    {
        // Clearing first makes the parsed array replace the task list completely, so defaults and
        // saved data are never merged within one section.
        playerArchive.TaskDatas.Clear();

        for (int i = 0; i < jsonArray.Count; i++)
        {
            TaskDataArchive data = new TaskDataArchive();
            data.ParseData(jsonArray[i]);
            // Keyed by the record's ID, so a repeated ID in one array meets a keyed Add under an
            // existing key.
            playerArchive.TaskDatas.Add(data.ID, data);
        }
    }

    /// <summary>
    /// 解析佣兵属性存档
    /// </summary>
    private void ParseMercDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("佣兵存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseMercDataArchive(jsonArray);
    }

    private void ParseMercDataArchive(JSONArray jsonArray)
    {
        // The mercenary list is cleared so the parsed array fully replaces it.
        playerArchive.MercDatas.Clear();

        for (int i = 0; i < jsonArray.Count; i++)
        {
            MercDataArchive data = new MercDataArchive();
            data.ParseData(jsonArray[i]);
            // Keyed by SeqID, matching the key the save side iterates.
            playerArchive.MercDatas.Add(data.SeqID, data);
        }
    }

    /// <summary>
    /// 解析武器存档
    /// </summary>
    private void ParseWeaponDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("武器存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseWeaponDataArchive(jsonArray);
    }

    private void ParseWeaponDataArchive(JSONArray jsonArray)
    {
        playerArchive.WeaponDatas.Clear();

        for (int i = 0; i < jsonArray.Count; i++)
        {
            WeaponDataArchive data = new WeaponDataArchive();
            data.ParseData(jsonArray[i]);
            // Weapons are keyed by SeqID, the same as the mercenary section.
            playerArchive.WeaponDatas.Add(data.SeqID, data);
        }
    }

    /// <summary>
    /// 解析道具存档
    /// </summary>
    private void ParsePropDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("道具存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParsePropDataArchive(jsonArray);
    }

    private void ParsePropDataArchive(JSONArray jsonArray)
    {
        playerArchive.PropDatas.Clear();

        for (int i = 0; i < jsonArray.Count; i++)
        {
            PropDataArchive data = new PropDataArchive();
            data.ParseData(jsonArray[i]);
            // Props are keyed by ID after the list is cleared, so the array fully replaces the
            // player's props.
            playerArchive.PropDatas.Add(data.ID, data);
        }
    }

    /// <summary>
    /// 解析玩家皮肤存档
    /// </summary>
    private void ParsePlayerSkinDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("皮肤存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParsePlayerSkinDataArchive(jsonArray);
    }

    private void ParsePlayerSkinDataArchive(JSONArray jsonArray)
    {
        playerArchive.SkinDatas.Clear();

        for (int i = 0; i < jsonArray.Count; i++)
        {
            PlayerSkinDataArchive data = new PlayerSkinDataArchive();
            data.ParseData(jsonArray[i]);
            // Skins are keyed by ID after the list is cleared, so the array fully replaces the
            // player's skins.
            playerArchive.SkinDatas.Add(data.ID, data);
        }
    }

    /// <summary>
    /// 解析关卡存档
    /// </summary>
    private void ParseLevelDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("关卡存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseLevelDataArchive(jsonArray);
    }

    private void ParseLevelDataArchive(JSONArray jsonArray)
    {
        playerArchive.LevelDatas.Clear();

        for (int i = 0; i < jsonArray.Count; i++)
        {
            LevelDataArchive data = new LevelDataArchive();
            data.ParseData(jsonArray[i]);
            // Levels are keyed by ID after the list is cleared, so the array fully replaces the
            // player's levels.
            playerArchive.LevelDatas.Add(data.ID, data);
        }
    }
        

    /// <summary>
    /// 解析新手引导存档
    /// </summary>
    private void ParseTutorialDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("新手引导存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseTutorialDataArchive(jsonArray);
    }

    private void ParseTutorialDataArchive(JSONArray jsonArray)
    {
        playerArchive.TutorialDatas.Clear();

        for (int i = 0; i < jsonArray.Count; i++)
        {
            TutorialDataArchive data = new TutorialDataArchive();
            data.ParseData(jsonArray[i]);
            // The tutorial archive is keyed by ID, while the tutorial configuration table uses
            // dataKey.
            playerArchive.TutorialDatas.Add(data.ID, data);
        }
    }


    /// <summary>
    /// 解析每日奖励存档
    /// </summary>
    private void ParseDailyDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("每日奖励存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseDailyDataArchive(jsonArray);
    }


    private void ParseDailyDataArchive(JSONArray jsonArray)
    {
        playerArchive.DailyDatas.Clear();

        for (int i = 0; i < jsonArray.Count; i++)
        {
            DailyDataArchive data = new DailyDataArchive();
            data.ParseData(jsonArray[i]);
            // Keyed by the record's dataKey, which the save side iterates as a DailyKey.
            playerArchive.DailyDatas.Add(data.dataKey, data);
        }
    }

    /// <summary>
    /// 解析兑换码存档
    /// </summary>
    private void ParseRedeemDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("兑换码存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseRedeemDataArchive(jsonArray);
    }


    private void ParseRedeemDataArchive(JSONArray jsonArray)
    {
        playerArchive.RedeemDatas.Clear();

        for (int i = 0; i < jsonArray.Count; i++)
        {
            RedeemDataArchive data = new RedeemDataArchive();
            data.ParseData(jsonArray[i]);
            // Keyed by the redeem code string, so each code has at most one record.
            playerArchive.RedeemDatas.Add(data.Code, data);
        }
    }

    /// <summary>
    /// 解析剧情对话框存档
    /// </summary>
    private void ParseDailogueDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("剧情对话存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseDailogueDataArchive(jsonArray);
    }


    private void ParseDailogueDataArchive(JSONArray jsonArray)
    {
        playerArchive.DailogueDatas.Clear();

        for (int i = 0; i < jsonArray.Count; i++)
        {
            DailogueDataArchive data = new DailogueDataArchive();
            data.ParseData(jsonArray[i]);
            // Dailogue records are keyed by ID after the list is cleared.
            playerArchive.DailogueDatas.Add(data.ID, data);
        }
    }

    /// <summary>
    /// 解析副本存档
    /// </summary>
    private void ParseDungeonDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("副本存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseDungeonDataArchive(jsonArray);
    }


    private void ParseDungeonDataArchive(JSONArray jsonArray)
    {
        playerArchive.DungeonDatas.Clear();

        for (int i = 0; i < jsonArray.Count; i++)
        {
            DungeonDataArchive data = new DungeonDataArchive();
            data.ParseData(jsonArray[i]);
            // Dungeon archive entries are keyed by ID, the same string key the save side iterates.
            playerArchive.DungeonDatas.Add(data.ID, data);
        }
    }

    /// <summary>
    /// 解析副本奖励存档
    /// </summary>
    private void ParseDungeonRewardDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("副本奖励存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseDungeonRewardDataArchive(jsonArray);
    }


    private void ParseDungeonRewardDataArchive(JSONArray jsonArray)
    {
        playerArchive.DungeonRewardDatas.Clear();

        for (int i = 0; i < jsonArray.Count; i++)
        {
            DungeonRewardDataArchive data = new DungeonRewardDataArchive();
            data.ParseData(jsonArray[i]);
            // Reward entries are keyed by dataKey, so a dungeon can have several reward records.
            playerArchive.DungeonRewardDatas.Add(data.dataKey, data);
        }
    }

    /// <summary>
    /// 解析抽奖存档
    /// </summary>
    private void ParseLotteryDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("抽奖存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseLotteryDataArchive(jsonArray);
    }

    private void ParseLotteryDataArchive(JSONArray jsonArray)
    {
        // No clear is needed: the single RoleLotteryData is overwritten for each element, the last
        // element wins, and an empty array keeps the current value.
        for (int i = 0; i < jsonArray.Count; i++)
        {
            LotteryDataArchive data = new LotteryDataArchive();
            data.ParseData(jsonArray[i]);
            playerArchive.RoleLotteryData = data;
        }
    }

    /// <summary>
    /// 解析VIP存档
    /// </summary>
    private void ParseVipDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("VIP存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseVipDataArchive(jsonArray);
    }


    private void ParseVipDataArchive(JSONArray jsonArray)
    {
        // Same single-record rule as lottery: the last element sets RoleVipData, and an empty
        // array keeps the current value.
        for (int i = 0; i < jsonArray.Count; i++)
        {
            VipDataArchive data = new VipDataArchive();
            data.ParseData(jsonArray[i]);
            playerArchive.RoleVipData = data;
        }
    }

    /// <summary>
    /// 解析月卡存档
    /// </summary>
    private void ParseMonthCardDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("月卡存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseMonthCardDataArchive(jsonArray);
    }


    private void ParseMonthCardDataArchive(JSONArray jsonArray)
    {
        // Same single-record rule: the last element sets RoleMonthCardData, and an empty array
        // keeps the current value.
        for (int i = 0; i < jsonArray.Count; i++)
        {
            MonthCardDataArchive data = new MonthCardDataArchive();
            data.ParseData(jsonArray[i]);
            playerArchive.RoleMonthCardData = data;
        }
    }

    /// <summary>
    /// 解析数据统计存档
    /// </summary>
    private void ParseAnalyseDataArchive(string content)
    {
        JSONNode root = JSON.Parse(content);
        if (root == null)
        {
            Debug.Log("统计存档为空！");
            return;
        }

        JSONArray jsonArray = root.AsArray;
        ParseAnalyseDataArchive(jsonArray);
    }

    private void ParseAnalyseDataArchive(JSONArray jsonArray)
    {
        // Statistics are cleared and then keyed by ID, so the array fully replaces AnalyseDatas.
        playerArchive.AnalyseDatas.Clear();

        for (int i = 0; i < jsonArray.Count; i++)
        {
            AnalyseDataArchive data = new AnalyseDataArchive();
            data.ParseData(jsonArray[i]);
            playerArchive.AnalyseDatas.Add(data.ID, data);
        }
    }

    #endregion


    /// <summary>
    /// 更新玩家存档版本
    /// </summary>
    private void UpateArchiveVersion()
    {
        // Called once at the end of LoadPlayerArchive, on whichever archive was loaded, bundled
        // defaults included. Each call goes to the live PlayerArchive in this fixed order.
        playerArchive.UpdateTaskList();
        playerArchive.UpdatePropList();
        playerArchive.UpdataPropProduce();
        playerArchive.UpdateAllEquip();
        playerArchive.UpdateLevelList();
        playerArchive.UpdateTutorialList();
        playerArchive.UpdateDailyList();
        playerArchive.UpdateRedeemList();
        playerArchive.UpdateDailogueList();
        playerArchive.UpdateDungeonList();
    }

}
