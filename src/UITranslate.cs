/*
 * Each enable snaps the transform to startPosition and tweens it to endPosition over duration. A
 * zero startPosition is replaced by the position found at Awake.
 */
using UnityEngine;

public class UITranslate : MonoBehaviour
{
  public Vector3 startPosition = Vector3.zero;
  public Vector3 endPosition;
  public float duration = 2f;

  private Transform tr;

  void Awake ()
  {
    tr = transform;
    if (startPosition == Vector3.zero) {
      startPosition = tr.localPosition;
    }
  }

  void OnEnable ()
  {
    tr.localPosition = startPosition;
    TweenPosition.Begin (gameObject, duration, endPosition);
  }
}
