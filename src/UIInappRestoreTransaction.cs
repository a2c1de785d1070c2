/*
 * Asks the in-app store to restore earlier purchases when this object is clicked.
 */
using UnityEngine;

public class UIInappRestoreTransaction : MonoBehaviour
{
	void OnClick()
	{
		AkInApp.shared().restoreProduct();
	}
}
