/*
 * Drives a Rigidbody toward a target point on a plane at fixedHeight. simpleMove stores the target
 * and a heading that is taken once, at call time. Each FixedUpdate reports isMoving to
 * onBasicMobileMoving listeners and sleeps the body when isMoving is false. Otherwise it pushes
 * the body's velocity toward that heading until it is near the target, passing PlayerAnimation a
 * speed. The static helpers turn a direction into a yaw-only rotation.
 */
using UnityEngine;

public class BasicMobile : MonoBehaviour
{
	public float	fixedHeight = 1.1f;
	
	public float	speed = 1f;
	public float	animationSpeed = 1f;
	public float	speedMultiplier = 1f;
	
	private float	turningSpeed = 500;
	private const float	STOP_PRECISION = 0.5f;
	
	public	bool	isMoving;
	
	private Transform	trans;
	
	public Rigidbody rb;
	
	public delegate void BasicMobileMoving(bool isMoving);

	public event BasicMobileMoving onBasicMobileMoving;
	
	private Vector3		dir;
	private Vector3		target;
	
	private bool		isMovingEvent;
	
	private PlayerAnimation anim;
	
	public Transform tr;
	
	void Start(){
		tr = GetComponent<Transform>();
		anim = GetComponent<PlayerAnimation> ();
	}
	
	void  Awake ()
	{
		trans = gameObject.transform;
		rb = GetComponent<Rigidbody> ();
		
		trans.position = new Vector3 (trans.position.x, fixedHeight, trans.position.z);
	}

	public void simpleMove (Vector3 moving)
	{
		if (fixedHeight > 0) {
			moving.y = fixedHeight;
		}
		target = moving;
		dir = (moving - trans.position).normalized;
	}
	
	public Vector3 getTargetDir ()
	{
		return dir;
	}
	
	void FixedUpdate ()
	{
		if (onBasicMobileMoving != null)
			onBasicMobileMoving (isMoving);
		
		if (!isMoving) {
			if (!rb.IsSleeping ())
				rb.Sleep ();
			
			return;
		}
		
		float sqrm = (target - trans.position).sqrMagnitude;
		// The 0.5 limit applies to the squared distance, so pushing stops within about 0.71 units
		// of the target.
		if (sqrm > STOP_PRECISION) {
			// Example: speed 1, multiplier 1 and smoothDeltaTime 0.02 give a desired speed of 0.6;
			// only the gap to the current velocity is applied as acceleration.
			Vector3 velocity = dir * speed * speedMultiplier * 30 * Time.smoothDeltaTime;
			Vector3 applyForce = (velocity - rb.velocity);
			rb.AddForce (applyForce, ForceMode.Acceleration);
			if (anim) {
				anim.setSpeed (Helper.Sqrt(applyForce.sqrMagnitude) * animationSpeed);
			}
			
		} else {
			if (anim) {
				anim.setSpeed (0);
			}
			
		}
		
	}
	
	public static Quaternion RotateTowards (Vector3 dir)
	{
		return Quaternion.Euler (RotateTowardsEuler (dir));
	}
	
	public static Vector3 RotateTowardsEuler (Vector3 dir)
	{
		
		// A zero direction comes back unchanged, which RotateTowards turns into the identity
		// rotation.
		if (dir == Vector3.zero)
			return dir;
		
		Quaternion q = Quaternion.LookRotation (dir);
		Vector3 euler = q.eulerAngles;
		euler.z = 0;
		euler.x = 0;
		
		return euler;
	}
}
