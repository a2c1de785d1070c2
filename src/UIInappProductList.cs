/*
 * Fills a grid with one product entry per configured unity id once the in-app store answers a
 * product load. Each enable shows the loader and asks AkInApp to load products. The callback
 * clones the source prefab under this object, gives each clone its id and makes its drag scripts
 * move this object. It then repositions the UIGrid and hides the loader.
 */
using UnityEngine;

public class UIInappProductList : MonoBehaviour
{
  // Public

  public string[] unityids;

  public GameObject source;

  public GameObject loader;

  /// <summary>
  /// Set after the first build, so later enables only reposition the grid and add no duplicate
  /// entries.
  /// </summary>
  bool isBuilt = false;

  //Event

  void OnEnable()
  {
    loader.SetActive (true);
    AkInApp.shared ()
      .loadProducts (delegate(bool isLoaded) {
      var details = gameObject.transform;
      for (int i = 0; !isBuilt && i < unityids.Length; i++) {
        GameObject uiProduct = GameObject.Instantiate (source, Vector3.zero, Quaternion.identity) as GameObject;
        UIInapProduct productScript = uiProduct.GetComponent<UIInapProduct> ();
        productScript.unityId = unityids [i];

        uiProduct.transform.parent = details;
        uiProduct.transform.localScale = Vector3.one;
        UIDragObject [] dragScripts = uiProduct.GetComponentsInChildren<UIDragObject> ();
        if (dragScripts != null) {
          for (int j = 0, f = dragScripts.Length; j < f; ++j) {
            dragScripts [j].target = details;
          }
        }
      }
      isBuilt = true;
      var scrool = gameObject.GetComponent<UIGrid> ();
      scrool.Reposition ();
      loader.SetActive (false);
    });
  }

  void restore ()
  {
    AkInApp.shared ().restoreProduct ();
  }
}
