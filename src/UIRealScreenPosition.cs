/*
 * On each enable, moves this object down by 50 pixels, or 60 on tablets. The offset is doubled and
 * scaled by the root's pixel size adjustment.
 */
using UnityEngine;

public class UIRealScreenPosition : MonoBehaviour
{
  public UIRoot root;

  void OnEnable ()
  {
    float pixzelOffset = 50f;
    if (Helper.isTablet()) {
      pixzelOffset = 60f;
    }

    // On a phone with adjustment 1.5: 50 × 2 × 1.5 = 150, so y becomes -150.
    pixzelOffset = pixzelOffset * 2f * root.pixelSizeAdjustment;
    Debug.Log ("root pixel mul" + root.pixelSizeAdjustment);
    Debug.Log ("root pixel mul" + root.activeHeight);
    Debug.Log ("root pixel mul" + -pixzelOffset * root.pixelSizeAdjustment);
    gameObject.transform.localPosition = new Vector3 (0f, -pixzelOffset,0f);
  }
}
