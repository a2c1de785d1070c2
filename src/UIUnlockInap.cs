/*
 * When clicked, starts an in-app unlock of the configured unity id with no callback.
 */
using UnityEngine;

public class UIUnlockInap : MonoBehaviour
{
	public string unityId;
	
	void OnClick()
	{
		AkInApp.shared().unlock(unityId, null);
	}
}
