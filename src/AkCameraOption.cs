/*
 * Sets the attached camera's event mask to zero on Start, when a camera is present.
 */
using UnityEngine;

public class AkCameraOption : MonoBehaviour
{
    void Start ()
    {
        Camera camera = GetComponent<Camera>();
        if (camera) {
            camera.eventMask = 0;
        }
    }
}
