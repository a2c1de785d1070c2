/*
 * Runs clipName as a coroutine on enable and stops it on disable.
 */
using UnityEngine;

public class PlayClipRealTime : MonoBehaviour {
	public Animation animation;
  public string clipName;
    
  void OnEnable() {
    StartCoroutine(animation.Play(clipName, false, null));
  }
  void OnDisable() {
    StopAllCoroutines();
  }
}
