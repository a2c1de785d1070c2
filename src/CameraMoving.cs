/*
 * Moves a camera toward a fixed offset from a target and turns it to face the target, once per
 * physics step. Each step it looks for the first CameraPOV whose plane has the target on its front
 * side. That POV's offset is blended in by its percent, so the offset shifts gradually as the
 * target moves past the plane. Position and rotation move only a fraction, smooth *
 * smoothDeltaTime, of the way to their goal per step, so the camera eases in rather than snapping.
 */
using UnityEngine;

public class CameraMoving : MonoBehaviour {

	public Transform mTarget;
	public Vector3 mReliatvePosition;

	public Transform zommStart;
	private float relCameraPosMag;
	private Transform _tr;

	private Camera _cam;

	public CameraPOV[] pov;	
	public float smooth = 1.5f;

	public Transform tr {
		get{ 
			if (_tr == null) {
				_tr = transform;
			}
			return _tr;
		}
	}

	public Camera cam {
		get{ 
			if (_cam == null) {
				_cam = GetComponent<Camera>();
			}
			return _cam;
		} 
	}

	void Awake() {
		relCameraPosMag = mReliatvePosition.magnitude - 0.5f;
	}

	void FixedUpdate () {
		CameraPOV pov = getPov();
		if (pov == null) {
			tr.position = Vector3.Lerp (tr.position, mTarget.position + mReliatvePosition, smooth * Time.smoothDeltaTime);
		} else {
			// Only part of the gap to the POV offset is applied: with base (0,10,-10), POV offset
			// (0,5,-5) and percent 0.5, rel is (0,-2.5,2.5), so the goal offset is (0,7.5,-7.5).
			Vector3  rel = (pov.mRelativePosition - mReliatvePosition) * pov.percent;
			tr.position = Vector3.Lerp (tr.position, mTarget.position + (mReliatvePosition + rel), smooth * Time.smoothDeltaTime);
		}


		// The argument is ignored; rotation always eases toward the target.
		SmoothLookAt (null);
	}
	

	CameraPOV getPov() {		
		for (int i = 0, imax=this.pov.Length; i < imax; i++) {
			Vector3 normal = this.pov[i].tr.TransformDirection(this.pov[i].normal);
			Vector3 pointTarget = mTarget.position - this.pov[i].tr.position;
			// Signed distance of the target from the POV plane along its world-space normal; the
			// first POV in array order with a positive value wins, and its distance is stored for
			// its percent.
			float distance = Vector3.Dot(normal, pointTarget);
			if (distance > 0) {
				this.pov[i].currentDistance = distance;
				return this.pov[i];

			}
		}
		return null;
	}

	void SmoothLookAt( CameraPOV pov) {
		Vector3 relative = mTarget.position - tr.position;
		Quaternion tRotation = Quaternion.LookRotation (relative, Vector3.up);
		tr.rotation = Quaternion.Lerp (tr.rotation, tRotation, smooth * Time.smoothDeltaTime);
	}

	/// <summary>
	/// Tests a unit cube centred on point against the camera's six frustum planes, so a point just
	/// outside the view can still count as visible.
	/// </summary>
	public  bool IsVisibleFrom(Vector3 point, Camera camera)
	{
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
		return GeometryUtility.TestPlanesAABB(planes, new Bounds(point, Vector3.one));
	}
}
