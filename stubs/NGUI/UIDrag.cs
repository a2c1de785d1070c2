// Stand-in for NGUI's drag components (NGUI not available here): UIDragObject, UIDraggableCamera, UIDragCamera (which moves its draggable camera).
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
    public Transform target;
}

public class UIDraggableCamera : MonoBehaviour
{
    public bool pressed;

    public void Press(bool isPressed) { pressed = isPressed; }
    public void Drag(Vector2 delta) { transform.localPosition -= (Vector3)delta; }
}

public class UIDragCamera : MonoBehaviour
{
    public UIDraggableCamera draggableCamera;

    public void OnPress(bool isPressed) { if (enabled && draggableCamera != null) draggableCamera.Press(isPressed); }
    public void OnDrag(Vector2 delta) { if (enabled && draggableCamera != null) draggableCamera.Drag(delta); }
    public void OnScroll(float delta) { }
}
