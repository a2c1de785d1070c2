/*
 * Static access point to a modal blocker; setting showModal activates or deactivates the modal
 * object to match.
 */
using UnityEngine;

public class LoadingModal : MonoBehaviour {
  public GameObject modal;  
  bool _showModal;
  
  static LoadingModal instance;
  
  public void Awake() {
    instance = this;
  }

  public static LoadingModal shared() {
    return instance;
  }

  public bool showModal{get{return _showModal;} set{_showModal = value; modal.gameObject.SetActive(_showModal);}}
}
