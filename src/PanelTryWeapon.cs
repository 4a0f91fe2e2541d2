using UnityEngine;

/// <summary>
/// Weapon trial: once per battle, when the combo count reaches the level's TryWeaponAfterCombo, the
/// player gets the level's trial weapon (TryWeaponID at TryWeaponLevel) for TryWeaponLastSec seconds
/// (0 = for the rest of the battle), with its name and the time left shown; then the weapon in hand
/// before comes back.
/// </summary>
public class PanelTryWeapon : MonoBehaviour
{
    public GameObject goPanelTryWeapon;
    public UILabel weaponNameLabel;
    public UILabel timeLabel;

    private bool tried;
    private bool trying;
    private float leftTime;
    private WeaponControlPlayer weaponController;
    private WeaponArmPlayer prevWeapon;

    void Start()
    {
        if (!trying)
        {
            goPanelTryWeapon.SetActive(false);
        }
    }

    void Update()
    {
        if (!trying || leftTime <= 0)
        {
            return;
        }
        leftTime -= Time.deltaTime;
        timeLabel.text = Mathf.CeilToInt(Mathf.Max(leftTime, 0)) + "秒";
        if (leftTime <= 0)
        {
            EndTry();
        }
    }

    public void EnterShow(int comboCount)
    {
        if (tried)
        {
            return;
        }
        RoundController roundController = BattleUIController.instance.GetRoundController();
        LevelData levelData = roundController != null ? roundController.levelData : null;
        if (levelData == null || string.IsNullOrEmpty(levelData.TryWeaponID)
            || levelData.TryWeaponAfterCombo <= 0 || comboCount < levelData.TryWeaponAfterCombo)
        {
            return;
        }
        RolePlayer player = BattleUIController.instance.GetRolePlayer();
        if (player == null)
        {
            return;
        }
        weaponController = player.GetComponent<WeaponControlPlayer>();
        tried = true;
        trying = true;
        prevWeapon = weaponController.CurrentWeapon;
        weaponController.ChangeTryWeapon(levelData.TryWeaponID, levelData.TryWeaponLevel);
        leftTime = levelData.TryWeaponLastSec;
        weaponNameLabel.text = weaponController.CurrentWeapon.WeaponData.Name;
        timeLabel.text = leftTime > 0 ? leftTime + "秒" : string.Empty;
        goPanelTryWeapon.SetActive(true);
        Debug.Log("试用武器 " + levelData.TryWeaponID + " " + leftTime + "秒");
    }

    private void EndTry()
    {
        trying = false;
        goPanelTryWeapon.SetActive(false);
        if (weaponController != null && weaponController.IsUsingTutorialWeapon() && prevWeapon != null)
        {
            weaponController.ChangeWeapon(prevWeapon);
        }
    }
}
