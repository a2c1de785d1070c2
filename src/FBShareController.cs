/*
 * On click, asks the Facebook leaderboard singleton to share the game if Helper reports a
 * connection, otherwise shows the no-connection message; the share result is ignored.
 */
using Prime31;
using UnityEngine;

public class FBShareController : MonoBehaviour
{
    private void OnClick()
    {
        if (Helper.isConnected())
        {
            AkLeaderboardFB.Shared().shareGame(delegate(P31Error error, string message)
            {
            });
            return;
        }
        UIFullScreenMessage.noConnectionMessage();
    }
}
