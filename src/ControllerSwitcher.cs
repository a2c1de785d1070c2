/*
 * Ties the shared ControllerHandler object's active state to this component: enabling this
 * component turns that object on, and disabling it turns that object off.
 */
using UnityEngine;

public class ControllerSwitcher : MonoBehaviour
{
    private void OnEnable()
    {
        ControllerHandler controllerHandler = ControllerHandler.Shared();
        // Unity's bool test skips the call when no handler has registered or the registered one
        // was destroyed.
        if (controllerHandler && controllerHandler.gameObject != null)
        {
            controllerHandler.gameObject.SetActive(true);
        }
    }

    private void OnDisable()
    {
        ControllerHandler controllerHandler = ControllerHandler.Shared();
        if (controllerHandler && controllerHandler.gameObject != null)
        {
            controllerHandler.gameObject.SetActive(false);
        }
    }
}
