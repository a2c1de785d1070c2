/*
 * Keeps a label's line width equal to the container widget's x scale times a factor. The width is
 * recomputed at start, and again whenever either value changes, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UILabelStreach : MonoBehaviour
{
  public UIWidget widgetContainer;
  public float realitveOffsetX = 1f;

  private Transform trContainer;
  private float containerScaleXCache;
  private UILabel label;
  private float realitveOffsetXCache;
	
  // Use this for initialization
  void Start ()
  {
    label = GetComponent<UILabel> ();
    trContainer = widgetContainer.transform;
    resize ();
  }
	
  void Update ()
  {
    if (containerScaleXCache != trContainer.localScale.x || realitveOffsetXCache != realitveOffsetX) {
      resize ();
    }
  }

  void resize ()
  {
    realitveOffsetXCache = realitveOffsetX;
    containerScaleXCache = trContainer.localScale.x;
    // For example, an x scale of 300 and a factor of 0.8 give a line width of 240.
    label.lineWidth = Mathf.FloorToInt (containerScaleXCache * realitveOffsetX);
  }
}
