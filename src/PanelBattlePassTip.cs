using UnityEngine;

/// <summary>
/// Pass-condition tip of a normal battle (shown every frame by PanelBattleControl): what must be
/// killed to pass, with the count for KillNSpecailEnemy.
/// </summary>
public class PanelBattlePassTip : MonoBehaviour
{
    public GameObject goPassTip;
    public UILabel passTipLabel;

    public void ShowPassTip()
    {
        if (!goPassTip.activeSelf)
        {
            goPassTip.SetActive(true);
        }
        PassController passController = BattleUIController.instance.GetPassController();
        if (passController == null)
        {
            return;
        }
        CondPass cond = passController.condPass;
        switch (cond.condPassType)
        {
            case CondPassType.KillAllEnemy:
                passTipLabel.text = "消灭所有敌人";
                break;
            case CondPassType.KillAllBoss:
                passTipLabel.text = "消灭所有BOSS";
                break;
            case CondPassType.KillNSpecailEnemy:
                passTipLabel.text = "消灭敌人 " + cond.KilledCount + "/" + cond.killCount;
                break;
        }
    }

    public void HidePassTip()
    {
        if (goPassTip.activeSelf)
        {
            goPassTip.SetActive(false);
        }
    }
}
