/*
 * Activates every listed object when this component is enabled, and deactivates them all when it
 * is disabled.
 */
using UnityEngine;

public class UIPanelSwitcher : MonoBehaviour
{
  public GameObject[] gameObjects;

  void OnEnable ()
  {
    active (true);
  }

  void OnDisable ()
  {
    active (false);
  }

  void active (bool act)
  {
    for (int i = 0; i < gameObjects.Length; i++) {
      gameObjects [i].SetActive (act);
    }
  }
}
