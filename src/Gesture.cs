/*
 * Turns Unity's per-frame touch input into static events: each Update reads every active touch,
 * copies its finger id, position, deltas and phase into a pooled GestureTouch, then raises the
 * event that matches the phase. Start must run before the first Update because it allocates the
 * pool. The events are static, so every subscriber receives touches from any Gesture instance, and
 * subscribers must remove their own handlers.
 */
using UnityEngine;

public class GestureTouch{
	public int fid;
	public Vector2 pos;
	public Vector2 deltaPos;
	public float deltaTime;
	public GesturePhase phase;
}

public class Gesture : MonoBehaviour {
	
	private const int MAX_TOUCHE = 5;
	
	private GestureTouch[] mTouches;

	public delegate void GestureEvent(GestureTouch gt);
	public static event GestureEvent onBegan;
	public static event GestureEvent onMove;
	public static event GestureEvent onStationary;
	public static event GestureEvent onEnded;
	public static event GestureEvent onCanceled;


	void Start(){
		mTouches = new GestureTouch[MAX_TOUCHE];
		for(int i=0; i< MAX_TOUCHE; ++i){
			mTouches[i] = new GestureTouch();
		}
	}
	
	void Update(){
		UpdateOnDevice();
	}
	
	public void UpdateOnDevice(){
		for(int i= 0, len = Input.touchCount; i < len; ++i){
			Touch t = Input.GetTouch(i);
			// Slots are indexed directly by fingerId, so a finger reuses the same GestureTouch
			// every frame; a handler that keeps data across frames must copy the fields, not hold
			// the reference.
			GestureTouch gt = mTouches[t.fingerId];
			gt.fid = t.fingerId;
			gt.pos = t.position;
			gt.deltaPos = t.deltaPosition;
			gt.deltaTime = t.deltaTime;
			
			switch(t.phase){
			case TouchPhase.Began:
				gt.phase = GesturePhase.Began;
				runBegan(gt);
				break;
			case TouchPhase.Canceled:
				gt.phase = GesturePhase.Canceled;
				runCanceld(gt);
				break;
			case TouchPhase.Ended:
				gt.phase = GesturePhase.Ended;
				runEnded(gt);
				break;
			case TouchPhase.Moved:
				gt.phase = GesturePhase.Moved;
				runMove(gt);
				break;
			case TouchPhase.Stationary:
				gt.phase = GesturePhase.Stationary;
				runStationary(gt);
				break;
			}
			
			
		}
	}
	
	private void runBegan(GestureTouch g){
		if(onBegan != null) onBegan(g);
	}
	
	private void runMove(GestureTouch g){
		if(onMove != null) onMove(g);
	}
	
	private void runStationary(GestureTouch g){
		if(onStationary != null) onStationary(g);
	}
	
	private void runEnded(GestureTouch g){
		if(onEnded != null) onEnded(g);
	}
	
	private void runCanceld(GestureTouch g){
		if(onCanceled != null) onCanceled(g);
	}

}
