/*
 * A virtual on-screen pad that works either as a stick, which reports a ground-plane direction and
 * force, or as a press button. It listens to the static Gesture events, and a raycast from the UI
 * camera against mMask decides whether a touch lands on the pad; the claimed finger id is kept in
 * mTouchId, with -1 meaning none. setPadType swaps which set of events is subscribed.
 */
using UnityEngine;

public enum VPadType{
	stick,
	button
}

public class VPad : MonoBehaviour {
	
	
	
	public Transform mPadBack;
	public Transform mPadButton;
	public LayerMask mMask;
	
	private Vector3 mPadBackPosition;
	
	public Camera mCamUI;
	private Vector3 mDir;
 	private float mForce;
	private float mPadMaxRay = 1;
	private float mPadMaxRaySqrt;

	private int mTouchId = -1;
	
	public delegate void VPadHandlerStick(Vector3 dir, float force);
	public VPadHandlerStick mHandlerStick;
	
	public delegate void VPadHandlerButton(bool press);
	public VPadHandlerButton mHandlerButton;
	
	protected TransformPosAndScale mPadBackTransformCache;
	protected TransformPosAndScale mPadButtonTransformCache;
	
	public VPadType padType;

	
	public void Awake(){
		// The maximum knob travel is the back's world x scale minus the knob's, and its square is
		// kept for cheap distance tests.
		mPadMaxRay = mPadBack.transform.lossyScale.x - mPadButton.transform.lossyScale.x;
		mPadMaxRaySqrt = mPadMaxRay * mPadMaxRay;

		mPadBackTransformCache.position = mPadBack.transform.position;
		mPadBackTransformCache.scale = mPadBack.transform.localScale;

		mPadButtonTransformCache.position = mPadButton.transform.position;
		mPadButtonTransformCache.scale = mPadButton.transform.localScale;
		
		setPadType(VPadType.stick, true);
	}
	
	public void setPadType(VPadType t, bool force = false){
		if(padType == t && !force) return;
		
		switch(t){
			case VPadType.button: enabledButton(); break;
			case VPadType.stick: enabledStick(); break;
		}
		padType = t;
	}
	

	/// <summary>
	/// Both sets are unsubscribed before subscribing, since += on an event adds a second copy of a
	/// handler that is already present.
	/// </summary>
	public void enabledStick(){
		mTouchId = -1;
		padButtonReset();
		eventButton(false); eventStick(false);
		eventStick(true);
	}
	
	public void enabledButton(){
		mTouchId = -1;
		// Sends a zero stick so listeners stop any movement, then shows the knob at its unpressed
		// 1.5x size.
		if(mHandlerStick != null){
			mHandlerStick(Vector3.zero, 0);
		}
		padButtonReset();
		padButtonSize(false);
		
		eventStick(false);
		eventButton(false);
		eventButton(true);
	}
	
	/// <summary>
	/// Also subscribed to Stationary and Moved, so it raycasts every frame while a finger is down
	/// and repeats the press callback each frame the finger stays on the pad.
	/// </summary>
	public void onButtonPress(GestureTouch gt){
		mRay = getCamUI().ScreenPointToRay(gt.pos);
		if(Physics.Raycast(mRay, out mHit, Mathf.Infinity, mMask)){
			mTouchId = gt.fid;
			button(true);
		}
	}
	
	public void onButtonUp(GestureTouch gt){
		if(mTouchId == gt.fid){
			mTouchId = -1;
			button(false);
		}
	}


	/// <summary>
	/// Searches up through the parents for a Camera and caches it; if none is found, it returns
	/// null and searches again on the next call.
	/// </summary>
	private Camera getCamUI(){
		if(mCamUI == null){
			for(Transform t = transform.parent; t != null; t = t.parent){
				Camera c =  t.GetComponent<Camera>();
				if(c != null){
					mCamUI = c;
					return mCamUI;
				}
			}
		}
		
		return mCamUI;
	}
	
	public void OnDisable(){
		mTouchId = -1;
		if(mHandlerStick != null && Time.timeScale > 0)
			mHandlerStick(Vector3.zero, 0);
	}
	
	public void OnDestroy(){
		eventButton(false); eventStick(false);
	}

	/**
	 * input stick event
	 * */
	public void onBeganStick(GestureTouch gt){
		mRay = getCamUI().ScreenPointToRay(gt.pos);
		if(Physics.Raycast(mRay, out mHit, Mathf.Infinity, mMask)){
			setDir(gt, mHit.point);
		}
	}
	
	public void onMoveStick(GestureTouch gt){
		if(mTouchId == gt.fid){
			
			mRay = getCamUI().ScreenPointToRay(gt.pos);
			// Unlike the test on began, this ray has no mask, so a drag keeps steering while the
			// finger is over any collider.
			if(Physics.Raycast(mRay, out mHit)){
				setDir(gt, mHit.point);
			}
			
		}
	}
		
	public void onEndStick(GestureTouch gt){
		if(mTouchId == gt.fid){
			cancel();
		}
	}
	
	private RaycastHit mHit;
	private Ray mRay;
	
	
	/// <summary>
	/// Input is ignored while time is paused (timeScale 0). Inside the radius the knob follows the
	/// hit point, and outside it the knob is clamped to the radius. The screen-plane offset then
	/// becomes an XZ ground direction, and force is squared distance over squared radius, capped at
	/// 1. Example: radius 1 and a hit 0.5 up give dir (0, 0, 1) and force 0.25.
	/// </summary>
	public void setDir(GestureTouch touch, Vector3 uiPos){
		
		if(Time.timeScale == 0) return;
		
		mTouchId = touch.fid;
		
		mDir = uiPos - mPadBack.transform.position;
		mForce = mDir.sqrMagnitude;
		if(mForce < mPadMaxRaySqrt){
			mPadButton.transform.position = mPadBack.transform.position + mDir;
			mDir.Normalize();
		}else{
			mDir.Normalize();
			mPadButton.transform.position = mPadBack.transform.position + (mDir * mPadMaxRay);
		}
		
		mDir.z = mDir.y;
		mDir.y = 0;
		
		mForce /= mPadMaxRaySqrt;
		mForce = mForce > 1 ? 1 : mForce;
		
		if(mHandlerStick != null){
			mHandlerStick(mDir, mForce);
		}
		
		
	}
	
	/// <summary>
	/// Pressed shows the knob at 2.5x over a half-size back; released shows it at 1.5x over the
	/// full back. Both recentre the knob.
	/// </summary>
	private void padButtonSize(bool press){
		mPadButton.transform.localScale =  press ? mPadButtonTransformCache.scale * 2.5f : mPadButtonTransformCache.scale * 1.5f;
		mPadBack.transform.localScale = press ? mPadBackTransformCache.scale * 0.5f : mPadBackTransformCache.scale;
		mPadButton.transform.localPosition = Vector3.zero;
	}
	
	private void padButtonReset(){
		mPadButton.transform.localScale = mPadButtonTransformCache.scale;
		mPadBack.transform.localScale = mPadBackTransformCache.scale;
	}
	
	
	/**
	 * button
	 * */
	public void button(bool press){
		
		padButtonSize(press);
		
		if(mHandlerButton != null) mHandlerButton(press);
	}
	
	public void cancel(){
		mTouchId = -1;
		mPadButton.transform.position = mPadBack.transform.position;

		if(mHandlerStick != null){
		   mHandlerStick(Vector3.zero, 0);
		}
	}

	public bool isActive(){
		return mTouchId != -1;
	}

	public int getTouchId(){
		return mTouchId;
	}
	

	public Vector3 getDir(){
		return mDir;
	}
	
	private void eventStick(bool link){
		
		if(link){
			Gesture.onBegan += onBeganStick;
			Gesture.onMove += onMoveStick;
			Gesture.onStationary += onMoveStick;
			
			Gesture.onCanceled += onEndStick;
			Gesture.onEnded += onEndStick;
		}else{
			Gesture.onBegan -= onBeganStick;
			Gesture.onMove -= onMoveStick;
			Gesture.onStationary -= onMoveStick;
			
			Gesture.onCanceled -= onEndStick;
			Gesture.onEnded -= onEndStick;
		}
	}
	
	private void eventButton(bool link){
		if(link){
			Gesture.onBegan += onButtonPress;
			Gesture.onCanceled += onButtonUp;
			Gesture.onEnded += onButtonUp;
			Gesture.onStationary += onButtonPress;
			Gesture.onMove += onButtonPress;
				
		}else{
			Gesture.onBegan -= onButtonPress;
			Gesture.onCanceled -= onButtonUp;
			Gesture.onEnded -= onButtonUp;
			Gesture.onStationary -= onButtonPress;
			Gesture.onMove -= onButtonPress;
		}
	}
	
}
