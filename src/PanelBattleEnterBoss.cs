using UnityEngine;

/// <summary>
/// Boss entrance banner shown with the boss warning: the boss's name, level and hp.
/// </summary>
public class PanelBattleEnterBoss : MonoBehaviour
{
    public UILabel bossNameLabel;
    public UILabel bossLevelLabel;
    public UILabel bossHpLabel;

    public EnemySkinData BossSkinData { get; set; }

    public void Rrefresh()
    {
        if (BossSkinData == null)
        {
            return;
        }
        bossNameLabel.text = BossSkinData.Name;
        bossLevelLabel.text = "等级" + BossSkinData.EquipLevel;
        bossHpLabel.text = string.Empty + BossSkinData.EquipP0Hp;
    }
}
