/*
 * Builds the weapon shop list at Awake. It instantiates every weapon prefab from WeaponList, then
 * creates one copy of source under this object for each configured type. Each copy gets the
 * matching weapon instance through ItemUI. Each copy's UIDragCamera components point at the shared
 * draggable camera, so dragging a card scrolls the list. The last instance to wake is published
 * through share, and eachChildren hands out type and card pairs in configured order.
 */
using UnityEngine;
using System;

public class LoadItemOnChilde : MonoBehaviour {
  public GameObject source;
  public WeaponType[] type;

  public UIWidget relativeSize;
  public UIDraggableCamera cam;

  protected GameObject[] children;
  
  public UIGrid grid;

  public static LoadItemOnChilde share {get; protected set;}

	void Awake () {
    share = this;
    GameObject[] list = WeaponList.shared().list;
  
    GameObject[] wpns = new GameObject[list.Length];
    children = new GameObject[list.Length];
    WeaponType[] types = new WeaponType[list.Length];
    for (int i = 0; i< list.Length; i++) {
      wpns[i] = Instantiate(list[i], Vector3.zero, Quaternion.identity) as GameObject;
      types[i] = wpns[i].GetComponent<WeaponBox>().type;
    }

    for (int i = 0; i < type.Length; i++ ) {
      children[i] = Instantiate(source, Vector3.zero, Quaternion.identity) as GameObject;
      if (children[i] != null) {
        Transform tr = children[i].transform;
        tr.parent = transform;
        tr.localPosition = new Vector3(0, 0, 0);
        tr.localScale = new Vector3(1, 1, 1);
        
        ItemUI item = children[i].GetComponent<ItemUI>();
        if (item != null) {
          item.type = type[i];
          // findByType falls back to index 0 when no weapon prefab has that type.
          item.weapon = wpns[findByType(item.type, ref types)];
          item.updateSize(relativeSize);
          item.refresh();
          
          item.gameObject.SetActive(true);

          UIDragCamera[] cameras = children[i].GetComponentsInChildren<UIDragCamera>();
          for(int c = 0, cc = cameras.Length; c < cc; c++) {
            cameras[c].draggableCamera = cam;
          }
        }
      }
    }
	}
  
  int findByType(WeaponType type, ref WeaponType[] types) {
    for(int i = 0; i< types.Length;i++) { 
      if (types[i] == type) return i;    
    }
    return 0;
  }
  
  public void eachChildren(System.Action<WeaponType, GameObject> callback) {
    for(int i = 0;i<type.Length;i++) {
      callback(type[i], children[i]);
    }
  }
}
