/*
 * Draws one mission row and keeps it current. refreshMission fills the description, checkbox,
 * progress bar and an optional 3D model, and it runs again whenever MissionRoot reports a change
 * to this row's mission. It also completes missions whose goal is met or can no longer be reached.
 * That covers shop and upgrade missions once every weapon is at max, and weapon upgrade missions
 * once the weapon level reaches the target.
 */
using UnityEngine;

public class MissionUIItem : MonoBehaviour {
  public UILabel description;
  public UICheckbox checkbox;
  public UISprite background;
  public Transform handler3d;
  
  public AkUIProgressStreach progress;
  public GameObject progressGo, noProgressGo;
  
  MissionRoot.ItemBase item;
  MissionItem[] progressType = new MissionItem[] {
    MissionItem.killEnemieOfType,
    MissionItem.KeepAliveRelic,
    MissionItem.collectCoins,
    MissionItem.collectionCoinsInOneGame,
    MissionItem.reachScoreInOneGame,
    MissionItem.spendCoinsInShop,
    MissionItem.getXTotem,
    MissionItem.killEnemieOfTypeWithWeapon,
    MissionItem.reachScore
  };
  
  void OnEnable () {
    MissionRoot.onMissionChange += missionChange;
  }

  
  void OnDisable () {
    MissionRoot.onMissionChange -= missionChange;
  }

  void missionChange (MissionRoot.ItemBase evItem) {
    if (item == evItem) {
      // Passing null keeps the stretch container set by the first call from MissionUI.
      refreshMission(item, null);
    }
  }

  public void refreshMission(MissionRoot.ItemBase item, MissionUI parentScript) {
    this.item = item;
    
    if (!item.isCompleted() && (item.param.type == MissionItem.spendCoinsInShop || item.param.type == MissionItem.upgradeLevel)) {
      if (PlayerLevel.isAllWeaponMax()) {
        if (item.param.type == MissionItem.spendCoinsInShop) {
          item.forceComplete();
        }
        if (item.param.type == MissionItem.upgradeLevel) {
          item.forceComplete();
        }
        // Runs again so the row is drawn from the completed state.
        refreshMission(item, parentScript);
        return;
      }
    }

    if (item.param.type == MissionItem.upgradeLevelTypeWeapon) {
      int wpLevel = PlayerLevel.getWeapon(item.param.weaponType);
      if (wpLevel >= item.param.targetGoal) {
        item.forceComplete();
      }
    }

    UIStretch stretch = background.GetComponent<UIStretch>();
    if (parentScript != null) {
      stretch.widgetContainer = parentScript.contener;
    }
    
    description.text = item.getDescription();
    checkbox.isChecked = item.isCompleted();
    
    // The model is attached only once; later refreshes reuse whatever is already under handler3d.
    if (handler3d.childCount == 0) {
      if (item.param.type == MissionItem.killEnemieOfType 
      || item.param.type == MissionItem.killEnemieOfTypeWithWeapon) {
        MissionHandler.attachEnemise(item.getSourceOf3dObject(), handler3d);
      }
      
      if (item.param.type == MissionItem.getXTotem) {
        MissionHandler.attachGear(item.getSourceOf3dObject(), handler3d);
      }
      
      if (item.param.type == MissionItem.upgradeLevelTypeWeapon && !item.isCompleted()) {
        MissionHandler.attachWeapon(item.getSourceOf3dObject(), handler3d);
      }
    }
    
    // A completed weapon upgrade hides its model, including one attached earlier.
    if (item.param.type == MissionItem.upgradeLevelTypeWeapon && item.isCompleted()) {
      handler3d.gameObject.SetActive(false);
    }
    
    // Completed missions always show the progress bar, filled to completedPercent.
    bool isProgressType = item.isProgressType() || item.isCompleted();
    progressGo.SetActive(isProgressType);
    noProgressGo.SetActive(!isProgressType);
    if (item.isProgressType() || item.isCompleted()) {
      progress.value = item.completedPercent;
    }
  }
  
  void openShop() {
    if (item.param.type == MissionItem.spendCoinsInShop || item.param.type == MissionItem.upgradeLevel || item.param.type == MissionItem.upgradeLevelTypeWeapon) {
      Navigation.Open(NavigationPage.shop);
    }
  }
}
