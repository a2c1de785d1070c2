/*
 * Sets the shared navigation list's historyEventOnly flag while this component is enabled and
 * clears it when disabled.
 */
using UnityEngine;

public class AkHistoryEventOnly : MonoBehaviour
{
    void OnEnable()
    {
        NavigationList.Shared().historyEventOnly = true;
    }

    void OnDisable()
    {
        NavigationList.Shared().historyEventOnly = false;
    }
}
