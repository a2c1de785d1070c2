/*
 * Forwards the press, drag and scroll events this object receives to the target UIDragCamera.
 */
using UnityEngine;

public class LinkCameraDrag : MonoBehaviour {
  public UIDragCamera target; 
  void OnPress(bool isPressed) {
    target.OnPress(isPressed);
  }
  void OnDrag (Vector2 delta) {
    target.OnDrag(delta);
  }
  void OnScroll (float delta) {
    target.OnScroll(delta);
  }
}
