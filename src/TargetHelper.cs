/*
 * Draws a two-point aim line on each physics step, from pxOut along pDir. The line ends at the
 * first hit within length on mask, or at full length if nothing is hit. Enabling or disabling the
 * component shows or hides the line.
 */
using UnityEngine;

public class TargetHelper : MonoBehaviour
{

	public LineRenderer lineRender;
	public float length;
	public LayerMask mask;
	public Vector3 pxOut;
	public Vector3 pDir;

	RaycastHit hit;
	private Transform _tr;
	protected Transform tr{
		get {
			if(_tr == null){
				_tr = transform;
			}
			return _tr;
		}
	}

	public float height;

	void Start ()
	{
		lineRender.SetVertexCount(2);
	}

	void FixedUpdate ()
	{
		lineRender.SetPosition(0, pxOut);

		Vector3 endPos;
		// The ray starts at this object's position raised to height, not at pxOut.
		Vector3 px = tr.position;
		px.y = height;
		if( Physics.Raycast(px, pDir, out hit, length, mask)) {
			endPos = hit.point;
		} else {
			endPos = pxOut + pDir.normalized * length;
		}
		lineRender.SetPosition(1, endPos);
	}
	
	void OnDisable(){
		lineRender.enabled = false;
	}

	void OnEnable(){
		lineRender.enabled = true;
	}

	void OnDrawGizmosSelected(){
		Gizmos.color = Color.blue;
		Vector3 px = tr.position;
		px.y = height;
		Gizmos.DrawLine(px, pDir * 100);
	}

}
