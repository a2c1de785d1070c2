/*
 * Lists the current missions as a grid of source copies under this object. The list is rebuilt at
 * Start, on refresh and on every hero level-up. Each copy gets its mission through MissionUIItem
 * and UIForceUnlockMission, and this script is passed along so the row can stretch to contener.
 */
using UnityEngine;

public class MissionUI : MonoBehaviour {
  public GameObject source;
  public UIWidget contener;
  
  void Start() {
    buildItems();
  }
  
  public void refresh() {
    for(int i = 0, c = transform.childCount; i < c; i++ ) {
      // Destroy takes effect at frame end, so deactivating first hides the old rows right away.
      transform.GetChild(i).gameObject.SetActive(false);
      Destroy(transform.GetChild(i).gameObject);
    }
    buildItems();
  }
  
  void OnEnable () {
    HeroLevel.shared().onUp += onUp;
  }
  
  void OnDisable () {
    HeroLevel.shared().onUp -= onUp;
  }
  
  void onUp () {
    buildItems();
  }
  
  void buildItems() {
    Helper.removeChilden(transform);
    
    MissionRoot.Shared().eachItem((item) => {
      GameObject child = Instantiate(source, Vector3.zero, Quaternion.identity) as GameObject;
      if (child != null) {
        child.transform.parent = transform;
        child.transform.localPosition = new Vector3(0, 0, 0);
        child.transform.localScale = new Vector3(1, 1, 1);
        
        MissionUIItem childMission = child.GetComponent<MissionUIItem>();
        UIForceUnlockMission forceMission = child.GetComponentInChildren<UIForceUnlockMission>();
        if (childMission != null) {
          childMission.refreshMission(item, this);
        }
        if (forceMission != null) {
          forceMission.setMissionPos(item);
          forceMission.missionUi = this;
        }
      }
    });
    

    UIGrid ui = GetComponent<UIGrid>();
    if (ui != null) {
      ui.Reposition();
    }
  }
}
