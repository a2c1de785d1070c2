/*
 * Calls EnemiseLevel.shared().reset() when this scene object awakes.
 */
using UnityEngine;

public class SceneEvents : MonoBehaviour {

  void Awake() {
    EnemiseLevel.shared().reset();
  }

}
