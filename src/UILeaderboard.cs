/*
 * Drives a leaderboard screen whose content depends on the Facebook connection. Start shows the
 * back or home button according to pType, then runs UIFacebookConnectFlow. When connected, it
 * shows the recommend label, syncs the high score and then loads scores. Otherwise it shows a
 * connect prompt. Loaded scores become rows cloned from the line prefab under lineRoot, numbered
 * by a running position counter. login reruns the flow after a manual connect.
 */
using System;
using UnityEngine;

public class UILeaderboard : MonoBehaviour
{
    #region public
    private const string shareDialogKeyReward = "fbReccomendFriends";
    /// <summary>
    /// Rank given to the next added row. It starts at 1 and grows by one per row, so after n rows
    /// it holds n + 1.
    /// </summary>
    private int position = 1;
    
    public GameObject loading;
    public GameObject line;
    public Transform lineRoot;
    public UIWidget background;
    
    //facebook
    public GameObject facebookGo;
    public UILabel facebookWhy;
    public UILabel facebookConnectNow;
    public GameObject facebookCoins;

    // Recommend
    public UILabel recommendLabel;
    public GameObject recommendGo;

    //friendAsk
    public GameObject askFriendsGo;
    //button
    public GameObject buttonBack;
    public GameObject buttonHome;
    public UIAvatar profil;

    public enum Type
    {
        endGame,
        direct
    }

    public Type pType;
    #endregion

    #region interface
    /// <summary>
    /// Shows one of the back and home buttons: back for direct, home for endGame.
    /// </summary>
    void setType (Type t)
    {
        switch (t) {
        case Type.direct:
            {
                buttonBack.SetActive (true);
                buttonHome.SetActive (false);
            }
            break;
        case Type.endGame:
            {
                buttonBack.SetActive (false);
                buttonHome.SetActive (true);
            }
            break;
        }
    }

    void Start ()
    {
        setType (pType);

        UIFacebookConnectFlow.OnConnected (Helper.isConnected (), delegate(bool connected) {
            var fb = AkLeaderboardFB.Shared ();
            if (connected) {
                showRecommend ();
                // Scores are requested only inside the sync callback, so loading waits until the
                // sync reports back.
                ScorePanelController.syncHightScore (delegate {
                    print ("snyce hs");
                    loadScore ();
                });

            } else {
                connectingFacebookMessage ();
            }
        });
    }

    void showRecommend ()
    {
        recommendGo.SetActive (true);
        Localization localization = Localization.instance;
        recommendLabel.text = localization.Get ("fbRecommend");
    }

    void shareDialog ()
    {
        var fb = AkLeaderboardFB.Shared ();
        fb.shareGame (delegate(Prime31.P31Error error, string message) {
        });
    }

    private static System.Action<Prime31.P31Error, string> ic;
    /// <summary>
    /// Makes two independent requests. One fills the profile avatar with the player's own entry.
    /// The other adds one row per returned score in array order, then lays out the grid. The loader
    /// is visible only while the score list is pending.
    /// </summary>
    void loadScore ()
    {
        AkWebServiceRequest.getMyScore (delegate(AkUser score) {
            profil.setAvatar (score);
        });

        loading.SetActive (true);
        AkWebServiceRequest.getScores (delegate(AkUser[] scores) {
            loading.SetActive (false);
            for (int i = 0; i < scores.Length; i++) {
                addLine (scores [i]);
            }

            resetLeaderboardPosition ();
            // Shows the ask-friends prompt only when at most one row was added on a first load:
            // position is then 1 for no rows or 2 for one row.
            askFriendsGo.SetActive (position <= 2);
        });
    }

    /// <summary>
    /// Clones the line prefab under lineRoot at zero local position and unit scale, and stretches
    /// it with the background widget. It then fills the row with the current rank and the score,
    /// makes dragging it move lineRoot, and advances the rank.
    /// </summary>
    void addLine (AkUser score)
    {
        GameObject newLine = GameObject.Instantiate (line, Vector3.zero, Quaternion.identity) as GameObject;
        Transform t = newLine.transform;
        t.parent = lineRoot;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        var s = newLine.GetComponent <UILeaderboardLine> ();
        s.strechWithWidget (background);
        s.line.transform.localPosition = Vector3.zero;
        s.setUi (position, score);
        s.drag.target = lineRoot;
        position++;
    }

    void resetLeaderboardPosition ()
    {
        // Every row was placed at zero local position, so this grid reposition is what spreads the
        // rows apart.
        var grid = lineRoot.GetComponent<UIGrid> ();
        grid.Reposition ();
    }

    /// <summary>
    /// Fills the connect prompt. If the Facebook reward is already unlocked, the texts leave coins
    /// out and the coins badge is hidden. Otherwise both texts have :coins replaced with the
    /// configured reward; a reward of 500 gives "500", since amountFormat adds no separators.
    /// </summary>
    void connectingFacebookMessage ()
    {
        Localization localization = Localization.instance;
        bool haveUnlock = Money.Shared ().haveUnlockFacebookReward;
        string descKey = haveUnlock ? "whyJoinWitoutCoins" : "whyJoin";
        string connectButtonKey = haveUnlock ? "login" : "getXCoins";

        string coinsAmount = UtilUI.amountFormat (Config.Shared ().loginFacebookCoinsReward);
        facebookWhy.text = localization.Get (descKey).Replace (":coins", coinsAmount);
        facebookConnectNow.text = localization.Get (connectButtonKey).Replace (":coins", coinsAmount);

        facebookCoins.SetActive (!haveUnlock);
        facebookGo.SetActive (true);
    }

    /// <summary>
    /// Entry point for the connect button. It marks the connection as wanted and reruns the flow.
    /// On success it loads scores and hides the prompt; on failure it refreshes the prompt.
    /// </summary>
    public void login ()
    {
        FacebookConnect.changeConnectionState (true);
        UIFacebookConnectFlow.OnConnected (true, delegate(bool connected) {
            if (connected) {
                loadScore ();
                facebookGo.SetActive (false);
            } else {
                connectingFacebookMessage ();
            }
        });
    }
    #endregion

}
