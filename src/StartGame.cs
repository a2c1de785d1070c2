using UnityEngine;

public class StartGame : MonoBehaviour {

	private UIPanel panel;
	private Vector4 panelVec4;
	public Transform targetScale;
	private float frameScale;
	private float clamped;
	public float time  =1;
	// Use this for initialization
	void Start () {
		panel = GetComponent<UIPanel>();
		Transform tr = transform;
		panelVec4 = new Vector4(0, 0,  targetScale.localScale.x, targetScale.localScale.y);
		// Shrinks by the full target scale over time seconds at one unit per time.
		frameScale = 1/time;
	}
	
	// Update is called once per frame
	void Update () {
		
		// The clip size shrinks down to zero and stops there.
		panelVec4.z = Mathf.Max(0, panelVec4.z - Time.deltaTime*frameScale);
		panelVec4.w = Mathf.Max(0, panelVec4.w - Time.deltaTime*frameScale);
		 
		panel.clipRange = panelVec4;
	}
}
