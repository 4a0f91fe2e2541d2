/*
 * Popup item carrying one shot's display values: a mercenary's sprite, name, level and weapon
 * sprite beside an enemy's name, level and hp. CreateData fills all seven in one call.
 */
using UnityEngine;
using System;
using SimpleJSON;

[Serializable]
public class MercShotItemData : PopupItemData
{
    public string MercSprite = string.Empty;
    public string MercName = string.Empty;
    public int MercLevel = 1;
    public string MercWeaponSprite = string.Empty;

    public string EnemyName = string.Empty;
    public int EnemyLevel = 1;
    public int Hp = 1;

    public MercShotItemData()
    {
    }

    /// <summary>
    /// The inherited ItemID is not set here and keeps its default.
    /// </summary>
    public static MercShotItemData CreateData(string mercSprite, string mercName, int mercLevel, string mercWeaponSprite, 
        string enemyName, int enemyLevel, int hp)
    {
        return new MercShotItemData()
        {
            MercSprite = mercSprite,
            MercName = mercName,
            MercLevel = mercLevel,
            MercWeaponSprite = mercWeaponSprite,

            EnemyName = enemyName,
            EnemyLevel = enemyLevel,
            Hp = hp,
        };
    }

    public override string ToString()
    {
        string report = " ItemID=" + ItemID + " MercSprite=" + MercSprite + " MercName=" + MercName + " MercLevel=" + MercLevel + " MercWeaponSprite=" + MercWeaponSprite + " EnemyName=" + EnemyName + " EnemyLevel=" + EnemyLevel + " Hp=" + Hp;
        return report;
    }
}
