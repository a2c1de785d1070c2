/*
 * While enabled, listens to the navigation list's back event so that a back action deactivates
 * modaleRoot; disabling stops listening.
 */
using UnityEngine;

public class AkModalBox : MonoBehaviour
{
    public GameObject modaleRoot;

    void OnEnable()
    {
        NavigationList.Shared().evOnBack += onBack;
    }

    void OnDisable()
    {
        NavigationList.Shared().evOnBack -= onBack;
    }

    void onBack()
    {
        modaleRoot.SetActive(false);
    }
}
