// Stand-in for NGUI's UICamera (NGUI not available here): the statics of the touch being handled; the host sends OnClick/OnPress/OnDrag itself.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    public class MouseOrTouch
    {
        public Vector2 pos;
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    public static Camera currentCamera;
    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -1;
}
