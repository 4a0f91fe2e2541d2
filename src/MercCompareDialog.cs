/*
 * Shows two mercenaries side by side, the one in battle on the left and a selected one on the
 * right. Each side lists power, avatar, weapon type, stars, name, level, HP, defence and attack,
 * and below them sit the differences of the three stats. Callers set BattleArchive and
 * SelectArchive, then call EnterShow, which resets the mode to current levels, fills the labels
 * through Refresh and activates the dialog. The two level buttons change MercCompare and call
 * Refresh again. The OK button only deactivates the object, so the archives are kept for the next
 * show.
 */
using UnityEngine;
using System.Collections.Generic;

public class MercCompareDialog : MonoBehaviour {
  /// <summary>
  /// Chooses which level feeds the stat lookups: each archive's own level, or the one value from
  /// WeaponQuality.QueryMaxLevelMerc used for both sides.
  /// </summary>
  public enum MercCompareType {
    CurrentLevel,
    MaxLevel,
  }

  public MercDataArchive BattleArchive {
    get;
    set;
  }
  public MercDataArchive SelectArchive {
    get;
    set;
  }
  public MercCompareType MercCompare {
    get;
    set;
  }

  #region UI绑定部件
  public GameObject goCurrentBtn;
  public GameObject goMaxBtn;
  public GameObject goOkBtn;
  public UILabel battlePowerLabel;
  public UISprite battleAvatarSprite;
  public UISprite battleGunTypeSprite;
  public List<GameObject> battleGoStars = new List<GameObject>();
  public UILabel battleNameLabel;
  public UILabel battleLevelLabel;
  public UILabel battleHpLabel;
  public UILabel battleDefLabel;
  public UILabel battleAttkLabel;

  public UILabel selectPowerLabel;
  public UISprite selectAvatarSprite;
  public UISprite selectGunTypeSprite;
  public List<GameObject> selectGoStars = new List<GameObject>();
  public UILabel selectNameLabel;
  public UILabel selectLevelLabel;
  public UILabel selectHpLabel;
  public UILabel selectDefLabel;
  public UILabel selectAttkLabel;

  public UILabel compareHpLabel;
  public UILabel compareDefLabel;
  public UILabel compareAttkLabel;

  #endregion // UI绑定部件

  // Use this for initialization
  void Awake() {
    // Handlers are attached in Awake, so they exist before EnterShow first activates the dialog.
    UIEventListener.Get( goCurrentBtn ).onClick += OnCurrentBtnClick;
    UIEventListener.Get( goMaxBtn ).onClick += OnMaxBtnClick;
    UIEventListener.Get( goOkBtn ).onClick += OnOkBtnClick;
  }

  // Use this for initialization
  void Start () {
  }

  // Update is called once per frame
  void Update () {
  }

  void OnDestroy() {
  }

  // 第一入口
  public void EnterShow() {
    MercCompare = MercCompareType.CurrentLevel;
    Refresh();
    gameObject.SetActive( true );
  }

  // 刷新模型
  void Refresh() {
    // Both archives must be set before EnterShow or a level button click; otherwise only a log
    // line is written and the labels keep their previous values.
    if ( BattleArchive == null || SelectArchive == null ) {
      Debug.Log( "对比角色内容为空错误！" );
      return;
    }

    MercData battleData = DataCenter.instance.GetMercData( BattleArchive.MercID, true );
    MercData selectData = DataCenter.instance.GetMercData( SelectArchive.MercID, true );

    // Both switch cases overwrite these, so the 1 stands only if MercCompare holds a value outside
    // the enum.
    int battleLevel = 1;
    int selectLevel = 1;
    switch( MercCompare ) {
      case MercCompareType.CurrentLevel:
        battleLevel = BattleArchive.Level;
        selectLevel = SelectArchive.Level;
        break;
      case MercCompareType.MaxLevel:
        battleLevel = WeaponQuality.QueryMaxLevelMerc();
        selectLevel = WeaponQuality.QueryMaxLevelMerc();
        break;
    }

    // 左边当前角色
    battlePowerLabel.text = "" + battleData.P0Power(battleLevel);

    WeaponQuality.UpdateStars( BattleArchive.Star, battleGoStars );

    battleAvatarSprite.spriteName = battleData.Icon;
    battleGunTypeSprite.spriteName = WeaponQuality.WeaponTypeSprite( battleData.WeaponType );
    battleNameLabel.text = battleData.Name;
    battleLevelLabel.text = "Lv." + battleLevel ;
    battleHpLabel.text = "" + battleData.P1Hp(battleLevel);
    battleDefLabel.text = "" + battleData.P3Def(battleLevel);
    battleAttkLabel.text = "" + battleData.P2Attk(battleLevel);

    // 右边当前角色
    selectPowerLabel.text = "" + selectData.P0Power(selectLevel);

    WeaponQuality.UpdateStars( SelectArchive.Star, selectGoStars );

    selectAvatarSprite.spriteName = selectData.Icon;
    selectGunTypeSprite.spriteName = WeaponQuality.WeaponTypeSprite( selectData.WeaponType );
    selectNameLabel.text = selectData.Name;
    selectLevelLabel.text = "Lv." + selectLevel;
    selectHpLabel.text = "" + selectData.P1Hp(selectLevel);
    selectDefLabel.text = "" + selectData.P3Def(selectLevel);
    selectAttkLabel.text = "" + selectData.P2Attk(selectLevel);

    // 差值
    UpdateDiffLabel( selectData.P1Hp(selectLevel), battleData.P1Hp(battleLevel), compareHpLabel );
    UpdateDiffLabel( selectData.P3Def(selectLevel), battleData.P3Def(battleLevel), compareDefLabel );
    UpdateDiffLabel( selectData.P2Attk(selectLevel), battleData.P2Attk(battleLevel), compareAttkLabel );
  }

  /// <summary>
  /// v1 is the selected value and v2 the battle value, so a positive difference means the battle
  /// mercenary is higher. Example: battle HP 500 and selected 450 give vDiff 50, shown as +50 in
  /// green. Selected 600 gives vDiff -100, shown as -100 in red, with the minus written by hand and
  /// the magnitude taken from negating vDiff.
  /// </summary>
  void UpdateDiffLabel( int v1, int v2, UILabel diffLabel ) {
    int vDiff = ( v2 - v1 );
    // An equal pair hides the label; the colour and text below are still written but not seen.
    if ( vDiff == 0 ) {
      diffLabel.gameObject.SetActive( false );
    } else {
      diffLabel.gameObject.SetActive( true );
    }

    if ( vDiff > 0 ) {
      Color greenColor = new Color( 0.0f, 1.0f, 0.09f );
      diffLabel.color = greenColor;
      diffLabel.text = "+" + vDiff;
    } else {
      diffLabel.color = Color.red;
      diffLabel.text = "-" + ( -vDiff );
    }
  }

  void OnCurrentBtnClick( GameObject go ) {
    MercCompare = MercCompareType.CurrentLevel;
    Refresh();
  }

  void OnMaxBtnClick( GameObject go ) {
    MercCompare = MercCompareType.MaxLevel;
    Refresh();
  }

  // 点击确定按钮
  void OnOkBtnClick( GameObject go ) {
    gameObject.SetActive( false );
  }


}
