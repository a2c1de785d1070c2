/*
 * Shrinks a label uniformly in x and y so that its width fits realtiveSize.x times the container
 * widget's width, in the editor too. It recomputes only when the allowed width changes, and it
 * never enlarges the label.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AkUILabelResize : MonoBehaviour {

    public UIWidget widgetContainer;
    public Vector2 realtiveSize;

    protected UILabel label;
    private float _maxLineWidth = -1;

	void Start ()
    {
        label = GetComponent<UILabel>();
	}

    void Update()
    {
        float maxLineWidth = widgetContainer.relativeSize.x * widgetContainer.cachedTransform.localScale.x * realtiveSize.x;

        if (maxLineWidth == _maxLineWidth) return;
        _maxLineWidth = maxLineWidth;

        float size = label.relativeSize.x * label.cachedTransform.localScale.x;
        if (size > maxLineWidth) {
            // For example, a label width of 200 against an allowed 150 scales x and y by 0.75.
            float rs = maxLineWidth / size;
            Vector3 scale = label.cachedTransform.localScale;
            label.cachedTransform.localScale = new Vector3(scale.x * rs, scale.y * rs, scale.z);
        }
    }
}
