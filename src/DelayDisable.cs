/*
 * Hides an object at once by turning off every Renderer and Collider under it, inactive children
 * included. After the delay it deactivates the GameObject and switches those components back on,
 * so the object looks normal the next time it is activated.
 */
using UnityEngine;
using System.Collections;

public class DelayDisable : MonoBehaviour {

public void disbaleWithDelay(float delay) {
  switchState(false);
  StartCoroutine(run(delay));
}

IEnumerator run(float d) {
  yield return new WaitForSeconds(d);
  gameObject.SetActive(false);
  
  switchState(true);
}

void switchState(bool enabled) {
  GameObject go = gameObject;
  changeStateForRenderer(go.GetComponentsInChildren<Renderer>(true), enabled);
  changeStateForCollider(go.GetComponentsInChildren<Collider>(true), enabled);
}

void changeStateForRenderer(Renderer[] comp, bool enabled) {
  for (var i = 0; i < comp.Length ; i++) {
    comp[i].enabled = enabled;
  }
}

void changeStateForCollider(Collider[] coll, bool enabled) {
  for (var i = 0; i < coll.Length ; i++) {
    coll[i].enabled = enabled;
  }
}
}
