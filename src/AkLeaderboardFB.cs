/*
 * Implements IAkLeaderboard over the Facebook Graph API through Prime31's Facebook wrapper. Most
 * methods send one graph request, convert the loosely typed dictionary result into AkUser,
 * AkRequest, an id string or a P31Error, and then call the completion handler. One lazily created
 * instance is shared through Shared. getMyLeaderboardPosition works differently: it chains two
 * score-server calls and stores the rank it finds in KeyValueStorage, so the next call can report
 * the old rank beside the new one.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

// Facebook side of the social features: friends, app requests (gifts), sharing, profile pictures
// and the player's rank on the friends leaderboard.
public class AkLeaderboardFB : IAkLeaderboard
{
    /// <summary>
    /// The KeyValueStorage key under which the last rank found by getMyLeaderboardPosition persists
    /// between sessions.
    /// </summary>
    const string lastPositionKey = "fb_last_leaderboard_position";
    const string shareMessage = "I'm defending my relic, can you beat my score?";

    static AkLeaderboardFB instance = null;
    public static AkLeaderboardFB Shared()
    {
        // The instance is created on the first call and returned on every later call.
        if (instance == null) {
            instance = new AkLeaderboardFB();
        }
        return instance;
    }

    public static void fetchProfilPicture(string userId, Action<Texture2D> completionHandler)
    {
        Facebook.instance.fetchProfileImageForUserId(userId, completionHandler);
    }

    static P31Error toError(string error)
    {
        // A null error maps to a null P31Error, so a handler detects success by testing its first
        // argument for null.
        return error == null ? null : new P31Error(error);
    }

    static AkUser toUser(Dictionary<string, object> data)
    {
        if (data == null || !data.ContainsKey("id")) return null;
        return new AkUser() {
            userId = Convert.ToDouble(data["id"]),
            username = data.ContainsKey("name") ? data["name"] as string : String.Empty
        };
    }

    static AkRequestType toRequestType(object data)
    {
        string name = data as string;
        // Only a string equal to an AkRequestType member name maps to that member, since
        // Enum.IsDefined compares names exactly. Non-string or unknown data gives
        // AkRequestType.none.
        if (name != null && Enum.IsDefined(typeof(AkRequestType), name)) {
            return (AkRequestType)Enum.Parse(typeof(AkRequestType), name);
        }
        return AkRequestType.none;
    }

    public void showNativeLeaderBoard()
    {
        // The page comes back inactive, so pType is set before the page is enabled and its
        // components start.
        GameObject ld = Navigation.OpenWithoutActivate(NavigationPage.endgame);
        ld.GetComponent<UILeaderboard>().pType = UILeaderboard.Type.direct;
        ld.SetActive(true);
    }

    public void shareGame(Action<P31Error, string> completionHandler)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>() {
            { "message", shareMessage },
            { "access_token", FacebookCombo.getAccessToken() }
        };
        Facebook.instance.graphRequest("me/feed", HTTPVerb.POST, parameters, delegate(string error, object result) {
            Dictionary<string, object> post = result as Dictionary<string, object>;
            // The handler gets the new post's id, or null when the result is not a dictionary.
            completionHandler(toError(error), post != null ? post["id"] as string : null);
        });
    }

    public void checkFriendsRequest(Action<AkRequest[]> completionHandler)
    {
        Facebook.instance.graphRequest("me/apprequests", HTTPVerb.GET, null, delegate(string error, object result) {
            Dictionary<string, object> root = result as Dictionary<string, object>;
            // On failure the handler gets null rather than an empty array, so callers can tell a
            // failed request from one that found no requests.
            if (error != null || root == null) {
                completionHandler(null);
                return;
            }
            List<AkRequest> requests = new List<AkRequest>();
            // Each entry becomes one AkRequest. The from and data keys are optional, and when they
            // are absent the request has a null sender and type none.
            foreach (Dictionary<string, object> data in root["data"] as List<object>) {
                requests.Add(new AkRequest() {
                    requestId = data["id"] as string,
                    sender = toUser(data.ContainsKey("from") ? data["from"] as Dictionary<string, object> : null),
                    type = toRequestType(data.ContainsKey("data") ? data["data"] : null)
                });
            }
            completionHandler(requests.ToArray());
        });
    }

    public void getFriendsUserApp(Action<AkUser[]> completionHandler)
    {
        // Asks Graph for the installed flag so the loop below can filter on it.
        Dictionary<string, object> parameters = new Dictionary<string, object>() { { "fields", "id,name,installed" } };
        Facebook.instance.graphRequest("me/friends", HTTPVerb.GET, parameters, delegate(string error, object result) {
            Dictionary<string, object> root = result as Dictionary<string, object>;
            if (error != null || root == null) {
                completionHandler(null);
                return;
            }
            List<AkUser> users = new List<AkUser>();
            foreach (Dictionary<string, object> data in root["data"] as List<object>) {
                // Only friends who have the app installed are returned.
                if (data.ContainsKey("installed") && Convert.ToBoolean(data["installed"])) {
                    users.Add(toUser(data));
                }
            }
            completionHandler(users.ToArray());
        });
    }

    public void delRequest(string requestId)
    {
        // The request is not awaited: failures are only logged, and success is ignored.
        Facebook.instance.graphRequest(requestId, HTTPVerb.DELETE, null, delegate(string error, object result) {
            if (error != null) {
                Utils.logObject(error);
            }
        });
    }

    public void dialogRequest(string title, string data, AkUser[] to, Action<P31Error, string> completionHandler)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>() {
            { "title", title },
            { "message", title },
            { "data", data },
            { "to", AkWebServiceRequest.userArrayToString(to) }
        };
        // The new request's id comes back under the "request" key.
        Facebook.instance.graphRequest("me/apprequests", HTTPVerb.POST, parameters, delegate(string error, object result) {
            Dictionary<string, object> sent = result as Dictionary<string, object>;
            completionHandler(toError(error), sent != null ? sent["request"] as string : null);
        });
    }

    // pos: the player's 1-based rank in the friends leaderboard; lastPos: the rank seen last time; -1 when unknown.
    public void getMyLeaderboardPosition(Action<int, int> completionHandler)
    {
        // The previous rank is read before any request, so the handler reports the old value even
        // after a new rank has been stored.
        int lastPos = KeyValueStorage.shared().getInt(lastPositionKey, -1);
        AkWebServiceRequest.getMyScore(delegate(AkUser me) {
            if (me == null) {
                // Without a current user the handler gets the stored rank and -1.
                completionHandler(lastPos, -1);
                return;
            }
            AkWebServiceRequest.getScores(delegate(AkUser[] scores) {
                int pos = -1;
                // The ranking follows the order of the score list. For example, if the player is
                // the third entry, pos is 3. A null list leaves pos at -1.
                for (int i = 0; scores != null && i < scores.Length; i++) {
                    if (scores[i].userId == me.userId) {
                        pos = i + 1;
                        break;
                    }
                }
                // Only a rank that was found is stored, so -1 never overwrites a known rank. save
                // persists the rank immediately.
                if (pos != -1) {
                    KeyValueStorage.shared().setInt(lastPositionKey, pos);
                    KeyValueStorage.shared().save();
                }
                // The handler receives the old rank first and the current rank second.
                completionHandler(lastPos, pos);
            });
        });
    }
}
