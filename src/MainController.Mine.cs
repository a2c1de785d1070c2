/*
 * Opens the gift box once at Start and turns on back-button history. showMessageBox makes sure
 * Facebook is connected, offering a login modal if it is not, and then forces the box open. The
 * busy flag drops repeated requests until the box reports completion.
 */
using UnityEngine;

public class MainController : MonoBehaviour {
  bool _isRequestinMessageBox = false;
  void Start() {
    GiftBoxController.OpenBox();

    NavigationList.Shared().historyActive = true;
  }
  
  void showMessageBoxWhenConnected() {
    if (_isRequestinMessageBox) {
      return;
    }
    _isRequestinMessageBox = true;
    GiftBoxController.OpenBox(true, () => {
      _isRequestinMessageBox = false;
    });
  }

  void showMessageBox() {
    UIFacebookConnectFlow.OnConnected(false, (isConnected) => {
      if (isConnected) {
        showMessageBoxWhenConnected();
      } else {
        Localization local = Localization.instance;
        UIModal.Open(local.Get("fbNeedForGift"), local.Get("login"), local.Get("cancel"), () => {
          FacebookConnect.changeConnectionState(true);
          UIFacebookConnectFlow.OnConnected(true, (fbConnectForce) => {
            if (fbConnectForce) {
              showMessageBoxWhenConnected();
            }
          });
        }, null);
      }
    });
  }
}
