/*
 * Options screen: hides the Game Center entry, shows Facebook as on or off based on
 * FacebookConnect.needToConnect, and toggles that state or the language.
 */
using UnityEngine;

public class OptionController : MonoBehaviour {
  public Color disableColor;
  public UILabel facebookOnOffLbl;
  public UISlicedSprite facebookButtonBg;
  public UISlicedSprite gameCenterBg;
  public GameObject gameCenter;
  public UIGrid grid;
  
	void Start () {
    gameCenter.SetActive(false);
    refreshFacebookState();
    grid.Reposition();
	}
  
  void OnLocalize() {
    refreshFacebookState();
  }
  
  void refreshFacebookState() {
    Localization local = Localization.instance;
    // When needToConnect is true, the Off label is shown.
    if (FacebookConnect.needToConnect()) {
      facebookOnOffLbl.text = local.Get("facebookOff");
    } else {
      facebookOnOffLbl.text = local.Get("facebookOn");
    }
  }
  void switchFacebookState() {
    bool newVal = !FacebookConnect.needToConnect();
    FacebookConnect.changeConnectionState(newVal);
    if (newVal) {
      // Enabling runs the connect flow and updates the label only once it succeeds; disabling
      // updates the label right away.
      UIFacebookConnectFlow.OnConnected(true, (succed) => {
        if (succed) {
          refreshFacebookState();
        }
      });
    } else {
      refreshFacebookState();
    }
  }
  
  void showGameCenterLB() {
  }
  
  void changeLang() {
    Localization.instance.nextLang();
  }
}
