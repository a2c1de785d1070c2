/*
 * Drives one AkPause flag from this object's active state. On enable it writes pause to menu
 * (panel) or modal. On disable it writes the opposite value.
 */
using UnityEngine;

public class TimePause : MonoBehaviour {
    public enum Type
    {
        panel,
        modal
    }

    public Type eType;
    public bool pause;

	void OnEnable () {
        if (eType == Type.panel)
            AkPause.menu = pause;
        else
            AkPause.modal = pause;
	}
	
	void OnDisable () {
        if (eType == Type.panel)
            AkPause.menu = !pause;
        else
            AkPause.modal = !pause;
	}
}
