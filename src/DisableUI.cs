/*
 * On every frame with exactly three touches, mIsDisabled flips; each frame, all listed panels get
 * alpha 0 or 1 to match.
 */
using UnityEngine;

public class DisableUI : MonoBehaviour {

public bool mIsDisabled = false;

public UIPanel[] pannel;

void Update() {
  if (Input.touchCount == 3) {
    mIsDisabled = !mIsDisabled;
  }

  for (var i = 0; i < pannel.Length; i++) {
    pannel[i].alpha = mIsDisabled ? 0 : 1;
  }
}

}
