/*
 * Detects a swipe with one tracked finger. A touch is taken only if a ray from mUICam hits nothing
 * in mIgnore, and it becomes a slide once it moves more than the square root of mMInSqrtDist
 * pixels from its start (10 for the default 100). On release the handler gets the start and end
 * positions. The Gesture events are static, so OnDestroy must unsubscribe.
 */
using UnityEngine;

public class SlideEvent : MonoBehaviour {

	public delegate void SlideHandler(Vector2 Start, Vector2 end);

	public float mMInSqrtDist = 100;
	public LayerMask mIgnore;
	public Camera mUICam;
	private Ray mRay;

	private int mFingerId = -1;
	private Vector2 mStartPos = Vector2.zero;
	private bool mIsActive = false;

	private SlideHandler mHandler;
	public void setHandler( SlideHandler h ){
		mHandler = h;
	}
	
	// Use this for initialization
	void Start () {
		Gesture.onBegan += began;
		Gesture.onEnded += end;
		Gesture.onMove += move;
	}

	void OnDestroy () {
		Gesture.onBegan -= began;
		Gesture.onEnded -= end;
		Gesture.onMove -= move;
	}

	private void began( GestureTouch g ){
		mRay = mUICam.ScreenPointToRay(g.pos);
		if(!Physics.Raycast(mRay, Mathf.Infinity, mIgnore ) ){
			mFingerId = g.fid;
			mStartPos = g.pos;
		}
	}

	private void move( GestureTouch g ){
		if(mFingerId != g.fid) return;
		if( ( g.pos - mStartPos ).sqrMagnitude > mMInSqrtDist){
			mIsActive = true;
		}
	}

	private void end( GestureTouch g ){
		if(mFingerId != g.fid) return;

		if(mIsActive){
			runHandler(mStartPos, g.pos);
		}

		mFingerId = -1;
		mIsActive = false;
	}

	private void runHandler(Vector3 start, Vector3 end){
		if(mHandler != null) mHandler(start, end);
	}
}
