/*
 * Marks a plane that CameraMoving tests the target against, with an alternative camera offset.
 * percent ramps from 0 to 1 as the target's distance, written by CameraMoving, grows to
 * lerpDistance.
 */
using UnityEngine;

public class CameraPOV : MonoBehaviour {

	public Vector3 normal;
	public Vector3 mRelativePosition;
	public Transform cameraEnd;
	public float lerpDistance;

	[HideInInspector]
	public float currentDistance;

	private Transform _tr;

	public Transform tr {
		get{
			if (_tr == null) {
				_tr = GetComponent<Transform>();

			}
			return _tr;
		}
	}

	/// <summary>
	/// With lerpDistance 4, a distance of 2 gives 0.5; any distance above 4 gives 1.
	/// </summary>
	public float percent {
		get {
			if (currentDistance > lerpDistance) {
				return 1f;
			}
			return currentDistance/lerpDistance;
		}
	}

}
