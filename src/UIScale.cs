/*
 * Each enable snaps the transform to startScale and tweens it to endScale over duration. A zero
 * startScale is replaced by the scale found at Awake.
 */
using UnityEngine;

public class UIScale : MonoBehaviour
{
  public Vector3 startScale;
  public Vector3 endScale;
  public float duration;
	

  private Transform tr;

  void Awake ()
  {
    tr = transform;
    if (startScale == Vector3.zero) {
      startScale = tr.localScale;
    }
  }

  void OnEnable ()
  {
    tr.localScale = startScale;
    TweenScale.Begin (gameObject, duration, endScale);
  }
}
