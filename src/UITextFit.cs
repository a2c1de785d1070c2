/*
 * Fits a label inside a transform's scale minus padding on each side. It refits when that scale
 * changes or fitNow is set, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UITextFit : MonoBehaviour
{
  public Transform fitWith;
  public float padding;
  public UILabel text;
  public bool fitNow = false;
	
  private Vector3 fitScaleCache;

  void Awake ()
  {
    fit ();
  }

  void Update ()
  {
    if (fitNow || fitScaleCache != fitWith.localScale) {
      fitNow = false;
      fit ();
    }
  }

  void fit ()
  {
    fitScaleCache = fitWith.localScale;

    Vector3 size = fitScaleCache;
    size.x -= padding * 2f;
    size.y -= padding * 2f;

    text.lineWidth = Mathf.FloorToInt (size.x);
    // A scale of 200 by 100 with padding 10 gives a width of 180. With a label y scale of 20, the
    // 80 remaining height gives 80 / 20 = 4 lines.
    text.maxLineCount = Mathf.FloorToInt (size.y / text.transform.localScale.y);
  }
}
