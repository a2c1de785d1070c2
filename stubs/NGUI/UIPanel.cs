// Stand-in for NGUI's layout components (NGUI not available here): UIPanel, UIRoot, UIAnchor, UIStretch, UIViewport hold their values; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public Vector4 clipRange;

    public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
    public int activeHeight = 720;

    public float pixelSizeAdjustment { get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; } }
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Side side = Side.Center;
    public Vector2 relativeOffset;
}

public class UIStretch : MonoBehaviour
{
    public UIWidget widgetContainer;
    public Vector2 relativeSize = new Vector2(1f, 1f);
}

public class UIViewport : MonoBehaviour
{
    public Transform topLeft;
    public Transform bottomRight;
}
