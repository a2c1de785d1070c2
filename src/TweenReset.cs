/*
 * On each enable, rewinds the sibling UITweener to factor 0 and enables it, so the tween plays
 * again from the start.
 */
using UnityEngine;

public class TweenReset : MonoBehaviour {

    private UITweener tween;

	// Use this for initialization
	void Awake () {
        tween = GetComponent<UITweener>();
	}

    void OnEnable()
    {
        tween.mFactor = 0;
        tween.enabled = true;
    }
}
