/*
 * Runs an on-screen virtual pad that acts as either a joystick or a button, driven by Gesture
 * touch events. Touches count only inside a screen rectangle built from anchor and surface, and
 * the finger that starts there owns the pad through mTouchId until it lifts. In stick mode the
 * offset from the touch-down point goes to mHandlerStick; in button mode, press and release go to
 * mHandlerButton. The back and front sprites follow the finger or change scale, and setPadType
 * swaps which gesture handlers are subscribed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VPadSticky : MonoBehaviour {

	public Transform back, front;

	public Vector2 surface, anchor;
	public Vector2 startPosition; //0 to 1

	public Vector3 mBackScaleSize,
		mFrontScaleSize;

	private Vector2 mCenter = Vector2.zero;
	// Delegate declaration.
	public delegate void VPadHandlerButton(bool press);
	public delegate void VPadHandlerStick(Vector3 dir, float force);
	
	private Rect mRectPixelSize;
	private float mPixelRatio = 1;
	private int mTouchId = -1;
	
	// Delegate events
	public VPadHandlerStick mHandlerStick;
	public VPadHandlerButton mHandlerButton;

	public VPadType padType;

	void Awake()
	{
		mBackScaleSize = back.localScale;
		mFrontScaleSize = front.localScale;
	}

	void Start()
	{
		calculatePixelSize();
		moveStartPosition();
		setPadType(padType, true);
	}

	private void OnDestroy()
	{
	}

	void OnEnable ()
	{
		mTouchId = -1;
		setPadType(padType, true);
	}

	void OnDisable()
	{
		mTouchId = -1;
		// Sends a release to the active handler and drops every gesture subscription, so a
		// disabled pad reacts to nothing.
		if (padType == VPadType.stick) {
			resetStick ();
		} else {
			resetButton ();
		}
		moveStartPosition ();
		eventStick(false);
		eventButton(false);
	}

	private void onBeganStick(GestureTouch gt)
	{
		if (enabled==false || !isInSurface(gt.pos)) return;
		
		back.gameObject.SetActive(true);
		// A new touch inside the surface takes the pad even if another finger held it; the touch
		// point becomes the stick centre.
		mTouchId = gt.fid;
		mCenter = gt.pos;
		Vector3 spritePos = getSpritePosition(gt.pos, back.localPosition.z);
		back.localPosition = spritePos;
		front.localPosition = spritePos;
	}

	private void onMoveStick(GestureTouch gt){
		if (enabled == false) return;
		if (mTouchId<=-1) return;
		if (gt.fid != mTouchId) return;

		setDir(gt.pos);
		
		front.localPosition = getSpritePosition(gt.pos, front.localPosition.z);
	}

	private void onEndStick(GestureTouch gt){
		if (enabled == false) return;
		if (mTouchId != gt.fid) return;
		
		mTouchId = -1;
		moveStartPosition ();
		// Listeners get a zero direction and force, so movement stops on release.
		if(mHandlerStick!=null) mHandlerStick(Vector3.zero, 0);
	}

	private void onButtonPress(GestureTouch gt)
	{	
		if (enabled == false || !isInSurface(gt.pos)) return;
		
		mTouchId = gt.fid;
		changeButtonState(true);
	}

	private void onButtonUp(GestureTouch gt)
	{
		if (enabled == false) return;
		if (mTouchId != gt.fid) return;
		
		mTouchId = -1;
		changeButtonState(false);
	}

	
	public void changeButtonState(bool press)
	{
		padButtonSize (press);
		
		if (mHandlerButton!=null) mHandlerButton(press);
	}
	
	private void padButtonSize(bool press){
		// Pressed doubles the front sprite; released returns it to the 1.5x size that button mode
		// starts with.
		front.localScale = press ? mFrontScaleSize * 2 : mFrontScaleSize *1.5f;
	}

	private void defineButtonState(VPadType type)
	{
		switch (type)
		{
			case VPadType.button:
				moveStartPosition();
				back.gameObject.SetActive(true);
				front.localScale = mFrontScaleSize*1.5f;
				break;
			case VPadType.stick:
				back.gameObject.SetActive(false);
				front.localScale = mFrontScaleSize;
				break;
		}
	}
	
	private void eventButton(bool link)
	{
		if (link){			
			Gesture.onBegan += onButtonPress;
			Gesture.onCanceled += onButtonUp;
			Gesture.onEnded += onButtonUp;
			// Press is also bound to stationary and move events, so a finger sliding into the
			// surface presses the button and a held finger re-sends press.
			Gesture.onStationary += onButtonPress;
			Gesture.onMove += onButtonPress;
		} else {
			Gesture.onBegan -= onButtonPress;
			Gesture.onCanceled -= onButtonUp;
			Gesture.onEnded -= onButtonUp;
			Gesture.onStationary -= onButtonPress;
			Gesture.onMove -= onButtonPress;
		}
	}
	
	
	private void eventStick(bool link)
	{
		if(link){
			Gesture.onBegan += onBeganStick;
			Gesture.onMove +=onMoveStick;
			Gesture.onStationary += onMoveStick;
			Gesture.onCanceled += onEndStick;
			Gesture.onEnded += onEndStick;
		} else {
			Gesture.onBegan -= onBeganStick;
			Gesture.onMove -=onMoveStick;
			Gesture.onStationary -= onMoveStick;
			Gesture.onCanceled -= onEndStick;
			Gesture.onEnded -= onEndStick;
		}
	}
	
	private Vector3 getSpritePosition(Vector2 pos, float deepPos){
		// Maps screen pixels to local units with the screen centre at 0 and the screen height
		// spanning 640: on 1280x720, a touch at (1280, 720) lands at about (569, 320).
		return new Vector3(pos.x * mPixelRatio - Screen.width * 0.5f * mPixelRatio, pos.y * mPixelRatio - Screen.height * 0.5f * mPixelRatio, front.localPosition.z);
	}
	
	private bool isInSurface(Vector2 point){
		return mRectPixelSize.Contains(point);
	}
	
	
	void calculatePixelSize()
	{
		mPixelRatio = 640f/Screen.height;
		Vector2 size = new Vector2(Screen.width * surface.x, Screen.height * surface.y);
		Vector2 pos = new Vector2(Screen.width * anchor.x, Screen.height * anchor.y);
		// anchor gives the rectangle's corner and surface its size, both as screen fractions:
		// anchor (0,0) with surface (0.5,1) covers half the width.
		mRectPixelSize = new Rect(pos.x, pos.y, size.x, size.y);
	}
	
	public void setDir(Vector2 touchPos)
	{
		// No direction is sent while timeScale is 0.
		if (Time.timeScale == 0) return;
		
		Vector3 direction = touchPos - mCenter;
		float force = direction.sqrMagnitude;
		// force is the squared pixel offset capped at 1, and screen y becomes z in the reported
		// direction.
		force = force > 1 ? 1 : force;
		
		if(mHandlerStick != null) mHandlerStick(new Vector3(direction.x, 0, direction.y), force);
	}
	
	
	private void moveStartPosition(){
		Vector3 spritePos = getSpritePosition(new Vector2(startPosition.x * Screen.width, startPosition.y * Screen.height), back.localPosition.z);
		back.localPosition = spritePos;
		front.localPosition = spritePos;
		// The back sprite stays hidden until a stick touch shows it; button mode turns it back on
		// right after this call.
		back.gameObject.SetActive(false);
	}
	public void setPadType(VPadType t, bool force = false){
		if (padType == t && !force) return;

		switch (t) {
		case VPadType.button:
			enabledButton();
			break;
		case VPadType.stick:
			enabledStick();
			break;
		}
		padType = t;
	}

	public void enabledStick(){
		mTouchId = -1;
		// Unsubscribing both sets before subscribing keeps each handler registered once, however
		// often Start, OnEnable or setPadType run.
		eventButton(false);
		eventStick(false);
		eventStick(true);
		defineButtonState(VPadType.stick);
	}

	public void enabledButton(){
		mTouchId = -1;
		resetStick ();
		eventStick(false);
		eventButton(false);
		eventButton(true);
		defineButtonState(VPadType.button);
	}

	private void resetButton(){
		if (mHandlerButton != null)
			mHandlerButton (false);
	}
	private void resetStick(){
		if(mHandlerStick != null) mHandlerStick(Vector3.zero, 0);
	}
}
