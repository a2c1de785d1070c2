/*
 * Stretches this widget's x scale to the summed widths of the dynamicSize widgets plus fixSize, in
 * the editor too. When the sum moves beyond tolerance from the last applied size, it rescales and
 * enables every non-null onChangeActive behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AkUIGroupStreach : MonoBehaviour
{
    public float tolerance = .4f;
    private Transform widget;
    public MonoBehaviour[] onChangeActive;
    public UIWidget[] dynamicSize;
    public float fixSize;

    protected float[] lastScales;
    protected float lastSize;

    void Start()
    {
        widget = GetComponent<UIWidget>().transform;

        lastScales = new float[dynamicSize.Length];
        for (int i = 0; i < lastScales.Length; i++) {
            lastScales[i] = -1f;
        }
    }

    void Update()
    {
        // Each width is scale.x times relativeSize.x. For example, fixSize 10 with widths 20 and
        // 30 gives 60.
        float size = fixSize;
        for (int i = 0; i < dynamicSize.Length; i++) {
            lastScales[i] = getSize(dynamicSize[i]);
            size += lastScales[i];
        }

        // With tolerance 0.4 and a last size of 60, a new size of 60.3 changes nothing, while 60.5
        // rescales.
        if (!size.InRange(lastSize - tolerance, lastSize + tolerance)) {
            widget.localScale = new Vector3(size, widget.localScale.y, widget.localScale.z);
            lastSize = size;
            for (int i = 0, l = onChangeActive.Length; i < l; i++) {
                if (onChangeActive[i] != null) {
                    onChangeActive[i].enabled = true;
                }
            }
        }
    }

    float getSize(UIWidget widgetContainer)
    {
        Transform transform = widgetContainer.cachedTransform;
        return transform.localScale.x * widgetContainer.relativeSize.x;
    }
}
