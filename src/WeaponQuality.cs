/*
 * Static lookup tables for weapon, prop and mercenary progression: star-to-colour-index maps,
 * level caps per star, upgrade prices, star-up materials, part IDs, rank sprites and weapon type
 * sprites and labels. The colour getters read static lists that Awake points at this component's
 * inspector lists, so they only return colours after an instance has awoken, and those lists need
 * entries up to index 4. Most lookups are switches with a fallback value for out-of-range input.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponQuality : MonoBehaviour {
    /// <summary>
    /// Each constant is matched in QueryPartID, where its last two digits become the suffix of the
    /// built part ID.
    /// </summary>
    public const string PartCategory1 = "64001";
    public const string PartCategory2 = "64002";
    public const string PartCategory3 = "64003";
    public const string PartCategory4 = "64004";
    public const string PartCategory5 = "64005";
    /// <summary>
    /// Shared across the game; Awake assigns the instance lists themselves to these, so a later
    /// Awake on another instance replaces them and edits to the inspector lists show through.
    /// </summary>
    public static List<Color> stGunNameColors = new List<Color>();
    public static List<Color> stBannerColors = new List<Color>();
    public static List<Color> stBgColors = new List<Color>();
    public List<Color> itemGunNameColors = new List<Color>();
    public List<Color> itemBannerColors = new List<Color>();
    public List<Color> itemBgColors = new List<Color>();
    private static Dictionary<string, int> bt = null;

    /// <summary>
    /// Star n maps to index n - 1 for stars 1 to 5; any other star, including 0 or 6, falls back to
    /// index 0.
    /// </summary>
    public static int QueryPropColorIndex(int star) {
        int colorIndex = 0;
        switch (star) {
            // 白色，绿色，蓝色，紫色，橙色
            case 1: colorIndex = 0; break;
            case 2: colorIndex = 1; break;
            case 3: colorIndex = 2; break;
            case 4: colorIndex = 3; break;
            case 5: colorIndex = 4; break;
        }

        return colorIndex;
    }

    /// <summary>
    /// Weapon stars group into five tiers: 1 to 0, 2 to 1, 3-5 to 2, 6-8 to 3, 9-10 to 4; stars
    /// outside 1-10 give 0, and star 7 yields 3.
    /// </summary>
    public static int QueryWeaponColorIndex(int star) {
        int colorIndex = 0;
        switch (star) {
            // 白色，绿色，蓝色，紫色，橙色
            case 1: colorIndex = 0; break;
            case 2: colorIndex = 1; break;

            case 3:
            case 4:
            case 5:
                colorIndex = 2;
                break;

            case 6:
            case 7:
            case 8:
                colorIndex = 3;
                break;

            case 9:
            case 10:
            colorIndex = 4;
            break;
        }

        return colorIndex;
    }

    /// <summary>
    /// Uses the prop mapping but reads the background list, so a 3-star prop gets stBgColors[2].
    /// </summary>
    public static Color GetPropColor(int star) {
        int colorIndex = QueryPropColorIndex(star);
        return stBgColors[colorIndex];
    }

    /// <summary>
    /// Indexing throws if the static list is shorter than the tier index, as with the empty lists
    /// present before any Awake.
    /// </summary>
    public static Color GetGunNameColor(int star) {
        int colorIndex = QueryWeaponColorIndex(star);
        return stGunNameColors[colorIndex];
    }

    public static Color GetBannerColor(int star) {
        int colorIndex = QueryWeaponColorIndex(star);
        return stBannerColors[colorIndex];
    }

    public static Color GetBgColor(int star) {
        int colorIndex = QueryWeaponColorIndex(star);
        return stBgColors[colorIndex];
    }

    /// <summary>
    /// 武器1-5星的星级图标
    /// </summary>
    public static string StarSprite() {
        return "Star04";
    }

    /// <summary>
    /// 武器5星以上的星级图标
    /// </summary>
    public static string MoonSprite() {
        return "Moon01";
    }

    /// <summary>
    /// Ranks 1 to 5 map to D, C, B, A, S; any other rank also gives RankS.
    /// </summary>
    public static string QueryRankName(int rank) {
        string spriteName = "RankS";
        switch (rank) {
            case 1: spriteName = "RankD"; break;
            case 2: spriteName = "RankC"; break;
            case 3: spriteName = "RankB"; break;
            case 4: spriteName = "RankA"; break;
            case 5: spriteName = "RankS"; break;
        }

        return spriteName;
    }

    /// <summary>
    /// The multiplier rises by 0.5 per rank, from 1 at rank 1 to 3 at rank 5; other ranks give 1.
    /// </summary>
    public static float SellRate(int rank) {
        float mul = 1f;
        switch (rank) {
            case 1: mul = 1f; break;
            case 2: mul = 1.5f; break;
            case 3: mul = 2f; break;
            case 4: mul = 2.5f; break;
            case 5: mul = 3f; break;
        }

        return mul;
    }

    /// <summary>
    /// 更新武器星级
    /// </summary>
    /// <param name="goStars"></param>
    public static void UpdateStars(int weaponStar, List<GameObject> goStars) {
        // Stars above 5 switch to the moon sprite and count from 1 again, so star 7 lights the
        // first two sprites white and turns the rest black; each entry is expected to carry a
        // UISprite.
        string spriteName = StarSprite();
        int star = weaponStar;
        if (weaponStar > 5) {
            star -= 5;
            spriteName = MoonSprite();
        }
        for (int i = 0; i < goStars.Count; i++) {
            UISprite us = goStars[i].GetComponent<UISprite>();
            us.spriteName = spriteName;
            if (i < star) {
                us.color = Color.white;
            } else {
                us.color = Color.black;
            }
        }
    }
    /// <summary>
    /// 配件的颜色。根据武器的等级确定。
    /// 1-10级灰色，白色
    /// 11-20绿色
    /// 21-45蓝色
    /// 46-60红色
    /// 61以上燃烧
    /// </summary>
    /// <param name="weaponLevel"></param>
    /// <returns></returns>
    public static int QueryPartColor(int weaponLevel) {
        // Bands use inclusive upper bounds: 10 gives 1, 11 gives 2, 45 gives 3, 46 gives 4, 61
        // gives 5; zero and negative levels fall into band 1.
        int partColor = 1;
        if (weaponLevel <= 10) {
            partColor = 1;
        } else if (weaponLevel <= 20) {
            partColor = 2;
        } else if (weaponLevel <= 45) {
            partColor = 3;
        } else if (weaponLevel <= 60) {
            partColor = 4;
        } else {
            partColor = 5;
        }

        return partColor;
    }

    /// <summary>
    /// Cost is five per level above the lower edge of the level's band: level 25 is band 3, so (25
    /// - 20) * 5 = 25; level 21 costs 5 and level 20 costs (20 - 10) * 5 = 50.
    /// </summary>
    public static int QueryPartCost(int weaponLevel) {
        int cost = 0;
        int partColor = QueryPartColor(weaponLevel);
        switch (partColor) {
            case 1: cost = weaponLevel * 5; break;
            case 2: cost = (weaponLevel - 10) * 5; break;
            case 3: cost = (weaponLevel - 20) * 5; break;
            case 4: cost = (weaponLevel - 45) * 5; break;
            case 5: cost = (weaponLevel - 60) * 5; break;
        }

        return cost;
    }

    /// <summary>
    /// 根据武器等级，得到配件ID
    /// 64是配件编号
    /// 配件编号1、2、3分别代表不同的配件种类，
    /// 1范围标识对应1-10的等级，对应的颜色是灰色。
    /// 2范围是11-20，对应的是绿色 
    /// 3范围是21-45对应的是蓝色
    /// 4范围是46-60对应的是红色
    /// 5范围是61以上对应的是燃烧色
    /// </summary>
    /// <returns></returns>
    public static string QueryPartID(string categoryID, int weaponLevel) {
        // 配件颜色
        int partColor = QueryPartColor(weaponLevel);
        // 配件ID
        string partID = string.Empty;
        // 配件类别ID
        switch (categoryID) {
            // The ID is "64", the band digit, then the category's last two digits: category 64002
            // at level 25 (band 3) gives "64302"; an unknown category logs and returns an empty
            // string.
            case PartCategory1:
                partID = "64" + partColor + "01";
                break;
            case PartCategory2:
                partID = "64" + partColor + "02";
                break;
            case PartCategory3:
                partID = "64" + partColor + "03";
                break;
            case PartCategory4:
                partID = "64" + partColor + "04";
                break;
            case PartCategory5:
                partID = "64" + partColor + "05";
                break;
            default:
                Debug.Log("得到无效的武器零件种类！categoryID=" + categoryID + " color=" + partColor);
                break;
        }

        return partID;
    }

    /// <summary>
    /// 得到武器的最大等级升级所需的钻石。
    /// </summary>
    /// <param name="star"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static int QueryLevelUpMaxDiamond(int star, int level) {
        // Walks the caps for stars 1 up to min(star, 8). For each cap above the current level, it
        // adds (cap - level) * (level / 10 + 1) * 20 and moves the level to that cap. Star 2
        // at level 5: 100 + 400 = 500. A star below 1 gives 0.
        int maxDiamond = 0;
        int unDoLevel = level;
        for (int i = 1; i <= 8; i++) {
            if (i > star) {
                break;
            }

            int maxLevel = QueryMaxLevel(i);
            // A level already at or above a cap adds nothing, so a level-25 weapon skips the 10
            // and 20 caps.
            if (unDoLevel < maxLevel) {
                // The per-level rate uses integer division on the level reached so far, so it
                // steps up every 10 levels: from level 20 it is 3 * 20 = 60 per level.
                maxDiamond += (maxLevel - unDoLevel) * ((unDoLevel / 10) + 1) * 20;
                unDoLevel = maxLevel;
            }
        }
        return maxDiamond;
    }

    /// <summary>
    /// 得到武器升级的价格
    /// 90 + POW(等级,1.8) * 10 = 价格
    /// 武器升级价格取整
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static int QueryLevelUpCoin(int level) {
        // Level 1 gives 90 + 10 = 100; level 10 gives 90 + about 630.96, floored to 720; level 0
        // gives 90.
        int coin = Mathf.FloorToInt(90f + (Mathf.Pow(level, 1.8f) * 10));
        return coin;
    }

    /// <summary>
    /// 得到武器升星的价格
    /// </summary>
    /// <returns>The star up coin.</returns>
    /// <param name="star">Star.</param>
    public static int QueryStarUpCoin(int star, int level) {
        // The price depends on the star alone: star 3 costs 3000.
        return star * 1000;
    }

    /// <summary>
    /// 得到武器升星的价格
    /// </summary>
    /// <returns>The star up diamond.</returns>
    /// <param name="weaponStarData">Weapon star data.</param>
    public static int QueryStarUpDiamond(WeaponStarData weaponStarData, int level) {
        // The price comes from a per-base-weapon table held by DataCenter and is read at the
        // weapon's current star.
        WeaponStarUpPriceData wspd = DataCenter.instance.GetWeaponStarUpPriceData(weaponStarData.WeaponBaseID, true);
        return wspd.QueryStarUpDiamond(weaponStarData.Star);
    }

    /// <summary>
    /// 返回升星所需的材料武器ID
    /// 1-3星为武器自身，4-5星为3星武器，6-8星为6星武器
    /// </summary>
    /// <param name="weaponID"></param>
    /// <returns></returns>
    public static string QueryMaterialWeaponID(string weaponID) {
        // Stars 4-5 and 6-8 build an ID from the base weapon ID plus "03" or "06"; a star outside
        // 1-8 keeps the given ID.
        WeaponStarData wsd = DataCenter.instance.GetWeaponStarData(weaponID, true);
        string materialID = weaponID;
        switch (wsd.Star) {
            case 1:
            case 2:
            case 3:
                materialID = weaponID;
                break;
            case 4:
            case 5:
                materialID = wsd.WeaponBaseData.WeaponBaseID + "03";
                break;
            case 6:
            case 7:
            case 8:
                materialID = wsd.WeaponBaseData.WeaponBaseID + "06";
                break;
        }

        return materialID;
    }

    /// <summary>
    /// 返回升星所需的材料武器数量
    /// </summary>
    /// <param name="weaponStar"></param>
    /// <returns></returns>
    public static int QueryStarUpMaterials(int weaponStar) {
        // The count drops back to 1 at star 6, where the material also switches to the "06" weapon
        // in QueryMaterialWeaponID; stars outside 1-8 need 1.
        int material = 1;
        switch (weaponStar) {
            case 1: material = 1; break;
            case 2: material = 1; break;
            case 3: material = 1; break;
            case 4: material = 2; break;
            case 5: material = 2; break;
            case 6: material = 1; break;
            case 7: material = 2; break;
            case 8: material = 2; break;
        }

        return material;
    }

    /// <summary>
    /// 根据武器星级得到品质对应武器最高级别
    /// </summary>
    /// <returns>The maximum level.</returns>
    public static int QueryMaxLevelWeapon() {
        // The weapon cap is the star-8 cap of 60 levels.
        return QueryMaxLevel(8);
    }

    /// <summary>
    /// 根据英雄星级得到品质对应的最高级别
    /// </summary>
    /// <returns>The level max merc.</returns>
    public static int QueryMaxLevelMerc() {
        // The mercenary cap reads star 10, giving 70.
        return QueryMaxLevel(10);
    }

    /// <summary>
    /// Same counts as weapons for stars 1-8, with stars 9 and 10 needing 2; out-of-range stars need
    /// 1.
    /// </summary>
    public static int QueryMercStarUpMaterialCount(int mercStar) {
        int material = 1;
        switch (mercStar) {
            case 1: material = 1; break;
            case 2: material = 1; break;
            case 3: material = 1; break;
            case 4: material = 2; break;
            case 5: material = 2; break;
            case 6: material = 1; break;
            case 7: material = 2; break;
            case 8: material = 2; break;
            case 9: material = 2; break;
            case 10: material = 2; break;
        }

        return material;
    }

    /// <summary>
    /// Returns the star of the material mercenary: its own star up to 3, star 3 for stars 4-5 and
    /// star 6 for stars 6-10; other values come back unchanged.
    /// </summary>
    public static int QueryMercStarUpMaterialStar(int mercStar) {
        int material = mercStar;
        switch (mercStar) {
            case 1: material = 1; break;
            case 2: material = 2; break;
            case 3: material = 3; break;
            case 4: material = 3; break;
            case 5: material = 3; break;
            case 6: material = 6; break;
            case 7: material = 6; break;
            case 8: material = 6; break;
            case 9: material = 6; break;
            case 10: material = 6; break;
        }

        return material;
    }

    /// <summary>
    /// 根据武器星级得到品质对应武器最高级别
    /// 1星10级，2星20级，3星30级，4星40级，5星45级，
    /// 6星50级，
    /// 7星55级，
    /// 8星60级，
    /// 9星65级，
    /// 10星70级
    /// </summary>
    /// <param name="weaponStar"></param>
    /// <returns></returns>
    public static int QueryMaxLevel(int weaponStar) {
        // Any star outside 1-10, including 0, falls back to 60, the star-8 cap.
        int maxLevel = 60;
        switch (weaponStar) {
            case 1: maxLevel = 10; break;
            case 2: maxLevel = 20; break;
            case 3: maxLevel = 30; break;
            case 4: maxLevel = 40; break;
            case 5: maxLevel = 45; break;
            case 6: maxLevel = 50; break;
            case 7: maxLevel = 55; break;
            case 8: maxLevel = 60; break;
            case 9: maxLevel = 65; break;
            case 10: maxLevel = 70; break;
        }

        return maxLevel;
    }

    /// <summary>
    /// Only four types have their own sprite; any other type, such as Grenade or Knife, gets the
    /// rifle sprite.
    /// </summary>
    public static string WeaponTypeSprite(WeaponTypes inWeaponType) {
        string weaponTypeSprite = "Weapontype01";
        switch (inWeaponType) {
            case WeaponTypes.Rifle: weaponTypeSprite = "Weapontype01"; break;
            case WeaponTypes.Snipe: weaponTypeSprite = "Weapontype02"; break;
            case WeaponTypes.Scatter: weaponTypeSprite = "Weapontype03"; break;
            case WeaponTypes.Gatling: weaponTypeSprite = "Weapontype04"; break;
        }

        return weaponTypeSprite;
    }

    /// <summary>
    /// Types not listed fall back to a generic unknown-weapon label.
    /// </summary>
    public static string WeaponTypeDsp(WeaponTypes inWeaponType) {
        string dsp = "未知武器";
        switch (inWeaponType) {
            case WeaponTypes.Rifle: dsp = "步枪"; break;
            case WeaponTypes.Snipe: dsp = "狙击枪"; break;
            case WeaponTypes.Grenade: dsp = "手雷"; break;
            case WeaponTypes.Rpg: dsp = "火箭筒"; break;
            case WeaponTypes.Knife: dsp = "刀具"; break;
            case WeaponTypes.Gatling: dsp = "机关枪"; break;
            case WeaponTypes.Scatter: dsp = "霰弹枪"; break;
            case WeaponTypes.Empty: dsp = "空手"; break;
        }

        return dsp;
    }
    // Use this for initialization
    void Awake() {
        // Aliases the inspector lists rather than copying them; the static colour getters depend
        // on this having run.
        WeaponQuality.stGunNameColors = this.itemGunNameColors;
        WeaponQuality.stBannerColors = this.itemBannerColors;
        WeaponQuality.stBgColors = this.itemBgColors;
    }

    void Start() {
    }

	// Update is called once per frame
	void Update () {
	
	}
}
