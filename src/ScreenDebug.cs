/*
 * Keeps a static instance set in Awake and draws the LevelProgression points in a top-left text
 * field, capped at 50 characters, on each GUI pass.
 */
using UnityEngine;

public class ScreenDebug : MonoBehaviour {
	private static ScreenDebug mShared;
	public int energy;
	public int badge;
	public float eatPower;
	
	void Awake() {
		mShared = this;
	}
	
	public static ScreenDebug shared() {
		return mShared;
	}
	
	
	void OnGUI() {
		GUI.TextField(new Rect( 10,10, 100, 100), "points: " + LevelProgression.points, 50);
	}
}
