/*
 * On a K key press, fades every UIPanel to alpha 0 and sets the DisableUI flag. It then lets three
 * frame ends pass so the hidden UI is drawn, captures a screenshot at twice the screen size under
 * a time-of-day file name, and restores alpha 1 and the flag.
 */
using UnityEngine;
using System.Collections;
using System;

public class TakeScreenshot : MonoBehaviour
{  
	private int screenshotCount;
    public DisableUI dd;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown ("k")) {
            Debug.Log("take screen shot");
			StartCoroutine (ScreenshotEncode ());
		}
	}
	
		
	IEnumerator ScreenshotEncode () {
        UIPanel[] pannels = FindObjectsOfType<UIPanel>();
        this.dd.mIsDisabled = true;
        this.changeAlpha(pannels, 0);
		// wait for graphics to render
		yield return new WaitForEndOfFrame ();
		// Capturing after these frame ends means the panels' zero alpha has already been drawn.
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
 
		// Superscale 2 doubles width and height; the name uses milliseconds since midnight.
		Application.CaptureScreenshot ("/tmp/super.defender/sp" + DateTime.Now.TimeOfDay.TotalMilliseconds+".png", 2);
        // Every panel is set to 1 regardless of the alpha it had before.
        this.changeAlpha(pannels, 1);
        this.dd.mIsDisabled = false;
	}

    void changeAlpha(UIPanel[] panels, float alpha  ) {
        for (int i = 0, imax = panels.Length; i < imax; i ++) {
            panels[i].alpha = alpha;
        }
    }

}
