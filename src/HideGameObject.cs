/*
 * Deactivates its object at Start when running on the hideOn platform.
 */
using UnityEngine;

public class HideGameObject : MonoBehaviour {

	public RuntimePlatform hideOn;

	void Start () {
		if (Application.platform == hideOn) {
			gameObject.SetActive(false);
		}
	}
}
