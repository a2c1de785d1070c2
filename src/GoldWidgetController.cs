/*
 * Shows or hides a target each time NavigationList opens a panel. With inclusive true the target
 * is shown for the listed pages and hidden otherwise; with inclusive false the reverse holds.
 */
using UnityEngine;

public class GoldWidgetController : MonoBehaviour {
	
  public NavigationPage[] pages;
  public GameObject target;
  public bool inclusive = true;
  
	void Awake () {
		if (target == null) {
      Transform tr = transform;
      // With no assigned target, the first child is used, or this object if it has no children.
      target = tr.childCount == 0 ? gameObject : tr.GetChild(0).gameObject;
    }
	}
  
  void OnEnable () {
    NavigationList.onPanelOpen += onPanelOpen;
  }
  
  void OnDisable () {
    NavigationList.onPanelOpen -= onPanelOpen;
  }
  
  void onPanelOpen(NavigationList.Item NavItem) {
    for(int i = 0, c = pages.Length;i<c;i++) {
      if (NavItem.page == pages[i]) {
        target.SetActive(inclusive);
        return;
      }
    }
    target.SetActive(!inclusive);
  }
}
