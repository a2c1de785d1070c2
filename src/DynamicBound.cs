/*
 * Each LateUpdate fits the panel's clip rectangle to the two corner markers as center x, center y,
 * width and height. For example, topLeft (-100, 50) and bottomRight (100, -50) give (0, 0, 200,
 * 100); the height is negated because y falls from top to bottom.
 */
using UnityEngine;

public class DynamicBound : MonoBehaviour
{
    public UIPanel panel;

    public Transform topLeft;

    public Transform bottomRight;

    public GameObject itemRoot;

    private void LateUpdate()
    {
        if (this.topLeft != null && this.bottomRight != null)
        {
            Vector4 clipRange = new Vector4();
            clipRange.x = (this.bottomRight.localPosition.x + this.topLeft.localPosition.x) * 0.5f;
            clipRange.y = (this.bottomRight.localPosition.y + this.topLeft.localPosition.y) * 0.5f;
            clipRange.z = this.bottomRight.localPosition.x - this.topLeft.localPosition.x;
            clipRange.w = (this.bottomRight.localPosition.y - this.topLeft.localPosition.y) * -1f;
            this.panel.clipRange = clipRange;
        }
    }
}
