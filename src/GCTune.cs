/*
 * On the first Start in the process, allocates 5120 byte arrays of 5120 bytes each and drops them.
 * While enabled, it forces a garbage collection whenever the ingame page opens.
 */
using UnityEngine;
 

public class GCTune : MonoBehaviour {
    const int heapSize = 5120;
    /// <summary>
    /// Static, so the allocation runs once per process rather than on every scene load.
    /// </summary>
    static bool isHeapCreated = false;

    void Start ()
    {
        if (!isHeapCreated) {
            isHeapCreated = true;
            object[] heap = new object[heapSize];
            for (int i = 0; i < heapSize; i++) {
                heap[i] = new byte[heapSize];
            }
            heap = null;
        }
        
    }

    void OnEnable()
    {
        NavigationList.onPanelOpen += panelChange;
    }

    void OnDisable()
    {
        NavigationList.onPanelOpen -= panelChange;
    }

    void panelChange(NavigationList.Item i)
    {
        if (i.page == NavigationPage.ingame) System.GC.Collect();
    }

    void OnApplicationPause (bool pause)
    {
    }
}
