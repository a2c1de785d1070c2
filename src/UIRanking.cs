/*
 * Shows the player's Facebook leaderboard rank, or a login prompt when not connected. Start and
 * loginfacebook both route through connectionCallback.
 */
using System;
using UnityEngine;

public class UIRanking : MonoBehaviour
{

  //ranking
  public GameObject facebookGo;
  public UILabel rankingLabel;
  public GameObject rangkinGo;
  public Color[] rankingColors;

  void Start ()
  {
    UIFacebookConnectFlow.OnConnected (false, connectionCallback);
  }

  void connectionCallback (bool connected)
  {
    rankingLabel.gameObject.SetActive (false);
    facebookGo.SetActive (false);
    rangkinGo.SetActive (true);
    if (connected) {
      rankingLabel.gameObject.SetActive (true);
      // A pos of -1 shows the noRanking text. A known pos colours the label from rankingColors at
      // index pos - 1, when the array is long enough.
      AkLeaderboardFB.Shared ().getMyLeaderboardPosition (delegate(int lastPos, int pos) {
        if (pos == -1) {
          Localization l = Localization.instance;
          rankingLabel.text = l.Get ("noRanking");
        } else {
          // For pos 3 this needs at least three colours and uses rankingColors[2].
          if (rankingColors.Length >= pos) {
            rankingLabel.color = rankingColors [pos - 1];
          }
          rankingLabel.text = pos.ToString ();
        }

        // A drop in rank opens a modal with the number of places lost: lastPos 2 and pos 5 replace
        // :place with 3.
        if (lastPos != -1 && lastPos < pos) {
          Localization l = Localization.instance;
          UIModal.Open (l.Get ("fbLosingRanking").Replace (":place", (pos - lastPos).ToString ()), l.Get ("ok"));
        }
      });

    } else {
      facebookGo.SetActive (true);
      rangkinGo.SetActive (false);
    }
  }

  public void loginfacebook ()
  {
    FacebookConnect.changeConnectionState (true);
    UIFacebookConnectFlow.OnConnected (true, connectionCallback);
  }
}
