/*
 * At start, copies a text asset's contents into the sibling UILabel, if there is one.
 */
using UnityEngine;

public class UILabelTextassetSource : MonoBehaviour
{
	public TextAsset text;

	void Start ()
	{
		var label = GetComponent<UILabel> ();
		if (label != null) {
			label.text = text.text;
		}
	}
}
