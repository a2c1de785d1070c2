/*
 * Reference-counts users of an overlay UI camera. The camera, UICamera and UIRoot start disabled
 * and are enabled while activeCam calls outnumber disableCam calls.
 */
using UnityEngine;

public class OverlapSwitcher : MonoBehaviour {
  UICamera uicam;
  
  Camera cam;
  
  public UIRoot uiRoot;
  
  int activeCount = 0;
  
  void Awake() {
    uicam = GetComponent<UICamera>();
    cam = GetComponent<Camera>();
    makeSwitch();
  }
  
  public void activeCam() {
    activeCount++;
    makeSwitch();
  }
  
  public void disableCam() {
    activeCount--;
    makeSwitch();
  }
  
  void makeSwitch() {
    bool state = (activeCount > 0);
    uicam.enabled = state;
    cam.enabled = state;
    uiRoot.enabled = state;
  }
}
