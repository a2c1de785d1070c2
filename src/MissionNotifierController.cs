/*
 * Shows a top notification when a mission changes. Compare-up missions notify on every change;
 * others notify only when their progress crosses 33, 66 or 100 percent. The last shown progress is
 * kept in three slots, one per mission type, and the slots are cleared on each hero level-up.
 */
using UnityEngine;
using System.Collections;

public class MissionNotifierController : MonoBehaviour {
  struct ShowState {
    public MissionItem type;
    public float percent;
  }
  ShowState[] showStates;
  
  void Start () {
    resetShowState();
  }
  
  void OnEnable () {
    MissionRoot.onMissionChange += onMissionChange;
    HeroLevel.shared().onUp += onLevelUp;
  }

	IEnumerator wait(float duration) {
    yield return new WaitForSeconds(duration);
		MissionRoot.Shared().eachItem ((MissionRoot.ItemBase obj) => {
      if (obj.param.type == MissionItem.killEnemieOfType) {
        UITopNotifier.shared().notify(obj, 6);
      }
    });
	}
  
  void OnDisable () {
    MissionRoot.onMissionChange -= onMissionChange;
    HeroLevel.shared().onUp -= onLevelUp;
  }
  
  void onLevelUp () {
    resetShowState();
  }
  
  void resetShowState() {
    showStates = new ShowState[3];
  }
  
  bool needToShow(MissionRoot.ItemBase item) {
    int countTime = showStates.Length;
    float lastShowedPercent = 0;
    float currentPercent = item.completedPercent;
    for(int i = 0; i < countTime; i++) {
      // The slot matching the type, or the first None slot, is read and then overwritten. If no
      // slot fits, the previous value stays 0 and nothing is recorded.
      if (showStates[i].type == item.param.type || showStates[i].type == MissionItem.None) {
        lastShowedPercent = showStates[i].percent;
        
        showStates[i].percent = item.completedPercent;
        showStates[i].type = item.param.type;
        break;
      }
    }
    
    // For example, going from 0.2 to 0.4 crosses 0.33 and returns true, while going from 0.4 to
    // 0.5 crosses nothing and returns false.
    return lastShowedPercent < 0.33f && currentPercent >= 0.33f
    || lastShowedPercent < 0.66f && currentPercent >= 0.66f
    || lastShowedPercent < 1 && currentPercent >= 1;
  }
  
  void onMissionChange(MissionRoot.ItemBase item) {
    MissionRoot.ItemCompareUp up = (item as MissionRoot.ItemCompareUp);
    if (up != null) {
      UITopNotifier.shared().notify(item, 6);
    } else if (needToShow(item)) {
      UITopNotifier.shared().notify(item, 6);
    }
  }
}
