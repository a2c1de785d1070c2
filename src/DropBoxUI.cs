/*
 * Hands its game object to DropBoxCore and forwards clicks to its callback.
 */
using UnityEngine;

public class DropBoxUI : MonoBehaviour {

	void Awake () {
		DropBoxCore.shared ().setGameObject(this.gameObject);
	
	}

	void OnClick() {
		DropBoxCore.shared ().runCallback ();
	}
}
