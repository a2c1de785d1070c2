/*
 * Forwards the button's click message to the onClick delegate, doing nothing when none is
 * assigned.
 */
using UnityEngine;

public class UIButtonDelegate : MonoBehaviour {

	public delegate void clickDelegate();

	public clickDelegate onClick;

	private void OnClick(){
		if(onClick != null){
			onClick();
		}
	}

}
