/*
 * Keeps the sibling slider's full width equal to the target's x scale. The scale is checked every
 * frame and applied only when it changes; the height is kept.
 */
using UnityEngine;

public class UISliderStreach : MonoBehaviour
{
	public Transform target;

	private UISlider slider;
	private float targetXCache;

	void Start ()
	{
		slider = GetComponent<UISlider> ();
		resize ();
	}

	void Update ()
	{
		if (targetXCache != target.localScale.x) {
			resize ();
		}
	}

	void resize ()
	{
		targetXCache = target.localScale.x;
		if (slider) {
			slider.fullSize = new Vector3 (targetXCache, slider.fullSize.y);
		}
	}
}
