/*
 * Drives a stretched sprite's relativeSize.x from value in the 0 to 1 range, in the editor too.
 * Press and drag on the object or its thumb turn the touch point into value. Update clamps value,
 * applies it and, in play mode, sends it to functionName on eventReceiver.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AkUIProgressStreach : MonoBehaviour
{
    public UIStretch sprite;
    [Range(0.0f, 1.0f)]
    public float value;
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";

    /// <summary>
    /// -1 lies outside the clamped range, so the first Update applies any in-range value.
    /// </summary>
    private float _cacheValue = -1;
    private Transform mTrans;
    private BoxCollider mCol;
    private Vector2 mSize = Vector2.zero;
    private Vector2 mCenter = (Vector2)Vector3.zero;

    void Start()
    {
        mCol = GetComponent<BoxCollider>();
        mTrans = transform;

        if (mCol != null)
        {
            // The collider's size and center are read once and stay the reference for the drag
            // math.
            if (mSize == Vector2.zero) mSize = (Vector2)mCol.size;
            if (mCenter == Vector2.zero) mCenter = (Vector2)mCol.center;
        }
    }

    void Update()
    {
        if (_cacheValue != value) {
            if (value > 1.0f) value = 1.0f;
            if (value < 0.0f) value = 0.0f;

            _cacheValue = value;
            sprite.relativeSize.x = value;
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName) && Application.isPlaying)
                eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    void UpdateDrag()
    {
        if (UICamera.currentCamera == null || UICamera.currentTouch == null)
            return;

        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;

        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
        Plane plane = new Plane(mTrans.rotation * Vector3.back, mTrans.position);
        float dist;

        if (!plane.Raycast(ray, out dist))
            return;

        // delta works out to half the size minus the center, which moves the hit point's origin to
        // the left edge. With size 200 and center 0, a hit at local x 50 gives (50 + 100) / 200 =
        // 0.75.
        Vector3 currentPos = mTrans.localPosition + (Vector3)(mCenter - mSize * 0.5f);
        Vector3 delta = mTrans.localPosition - currentPos;
        Vector3 localPos = mTrans.InverseTransformPoint(ray.GetPoint(dist));

        Vector3 updatePos = localPos + delta;

        value = updatePos.x / mSize.x;
    }

    void OnPress(bool pressed)
    {
        if (pressed && UICamera.currentTouchID != -100) UpdateDrag();
    }

    void OnDrag(Vector2 delta)
    {
        UpdateDrag();
    }

    void OnPressThumb(GameObject go, bool pressed)
    {
        if (pressed) UpdateDrag();
    }

    void OnDragThumb(GameObject go, Vector2 delta)
    {
        UpdateDrag();
    }
}
