/*
 * Turns a row of sliced sprites into a segmented progress bar. Elements up to currentElement get
 * the active sprite and the rest get the disabled sprite, or the lock sprite when currentElement
 * is -1. Update compares currentElement with a cached copy and repaints only when it has changed.
 */
using UnityEngine;

public class ProgressChunck : MonoBehaviour {

	public UISlicedSprite[] elements;

	public string activeSpriteName;

	public string disableSpriteName;

	public string lockSpriteName;

	private Transform mt;

	private int maxElements;

	public int currentElement;

	/// <summary>
	/// Starts at -2, which differs from the lock value -1 and from every element index, so the
	/// first Update repaints.
	/// </summary>
	private int currentElementCache = -2;
	
	// Use this for initialization
	void Start () {
		
		maxElements = elements.Length - 1;
		mt = transform;
	}
	
	// Update is called once per frame
	void Update () {

		if(currentElementCache != currentElement){
			currentElementCache = currentElement;
			refresh();
		}

	}

	private void refresh(){

		string changeSprite = disableSpriteName;

		if(currentElement == -1){
			changeSprite = lockSpriteName;
		}
		
		for(int i = 0; i < elements.Length; i++){
			elements[i].spriteName = (i <= currentElement) ? activeSpriteName : changeSprite;
		}
	}
}
