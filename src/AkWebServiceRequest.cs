/*
 * A singleton REST client for leaderboard and coupon calls, built on P31RestKit with JSON
 * responses forced. Score calls need a valid social session and send its access token encrypted.
 * getScores and getMyScore look in ObjectCache first, then the network, then an XML copy kept in
 * KeyValueStorage. A response carrying the invalid-token error id ends the session.
 */
using System;
using Prime31;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using Debug = Prime31.Utils;


public class AkWebServiceRequest : P31RestKit
{
    /// <summary>
    /// Error ids the server returns under errorId; ConsumeCoupon reports 0 for success next to
    /// these.
    /// </summary>
    public static class ErrorId {
        public const int unknow = 1;
        public const int couponNotFound = 2;

        public const int fbTokenInvalud = 9;
    }

    public class CouponReward
    {
        public int coins;
        public int wrenches;

        public CouponReward() { }

        /// <summary>
        /// Credits the reward, then zeroes both amounts so that a second consume adds nothing.
        /// </summary>
        public void consume()
        {
            Money.Shared().addMoney(coins, true);
            Wrenches.Shared().addWrenches(wrenches);
            coins = 0;
            wrenches = 0;
        }
    }

    /// <summary>
    /// Lifetime, 300 seconds, for the cached leaderboard array.
    /// </summary>
    public const float cacheTimeSec = 5 * 60;
    public const string cacheKeyGetScore = "ws_get_score";
    const string getFriendsScoreCacheKey = "fb_get_friends_score_cach";

    const string webSerivce = "http://scores.example/";
    const string cacheKeyForMyScore = "fb_get_my_score";
    const string getMyScoreCacheKey = "fb_get_my_score_cache_key";

    /// <summary>
    /// Private, so shared() is the only way to obtain an instance.
    /// </summary>
    AkWebServiceRequest()
    {
        _baseUrl = webSerivce;
        forceJsonResponse = true;
    }

    static AkWebServiceRequest instance = null;
    public static AkWebServiceRequest shared()
    {
        // Created on the first call and reused afterwards.
        if (instance == null) {
            instance = new AkWebServiceRequest();
        }
        return instance;
    }

    public void request(String path, HTTPVerb httpVerb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
    {
        // Runs the request as a coroutine on the inherited surrogate MonoBehaviour, so callers
        // need no component of their own.
        surrogateMonobehaviour.StartCoroutine(send(path, httpVerb, parameters, completionHandler));
    }

    protected override IEnumerator send(string path, HTTPVerb httpVerb, Dictionary<string, object> parameters, Action<string, object> onComplete)
    {
        // A null parameter set is replaced so that Add has a target. The caller's dictionary is
        // changed in place, and Add throws if it already holds 'method'.
        if (parameters == null) {
            parameters = new Dictionary<string, object>();
        }
        if ((httpVerb == HTTPVerb.PUT) || (httpVerb == HTTPVerb.DELETE)) {
            parameters.Add("method", httpVerb.ToString());
        }
        return base.send(path, httpVerb, parameters, onComplete);
    }

    /// <summary>
    /// Returns false only for a dictionary whose errorId converts to fbTokenInvalud. Null, a
    /// non-dictionary or any other id counts as valid.
    /// </summary>
    static bool isTokenValide(object error)
    {
        if (error == null) return true;
        Dictionary<string, object> errorObject = error as Dictionary<string, object>;
        if (errorObject == null) return true;

        if (errorObject.ContainsKey("errorId")) {
            int errorId = System.Convert.ToInt32(errorObject["errorId"]);
            if (errorId == ErrorId.fbTokenInvalud) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Expects a dictionary whose 'data' entry is a list of user dictionaries, turned into AkUser
    /// in the same order. A missing key throws.
    /// </summary>
    static AkUser[] buildListScoreObject(object o)
    {
        Dictionary<string, object> root = o as Dictionary<string, object>;
        List<object> arrayList = root["data"] as List<object>;
        int countData = arrayList.Count;
        AkUser[] akScores = new AkUser[countData];
        int i = 0;
        foreach (Dictionary<string, object> data in arrayList) {
            akScores[i] = dicoToAkScore(data);
            i++;
        }
        return akScores;
    }

    /// <summary>
    /// Maps 'score', 'name' and 'uid' onto AkUser, reading uid as a double.
    /// </summary>
    static AkUser dicoToAkScore(Dictionary<string, object> data)
    {
        return new AkUser() {
            score = Convert.ToInt32(data["score"]),
            username = data["name"] as string,
            userId = Convert.ToDouble(data["uid"])
        };
    }

    /// <summary>
    /// Joins user ids with commas and no trailing separator. For example, ids 1, 2 and 3 give
    /// "1,2,3", and an empty array gives an empty string.
    /// </summary>
    public static string userArrayToString (AkUser[] users)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < users.Length; i++) {
            sb.Append(users[i].userId);
            if (i + 1 < users.Length) {
                sb.Append(",");
            }
        }
        return sb.ToString();
    }


    public static void getScores(Action<AkUser[]> completionHandler)
    {
        // A hit here returns synchronously, before any network call.
        AkUser[] cachedScore = ObjectCache.shared().get<AkUser[]>(cacheKeyGetScore);

        if (cachedScore != null) {
            completionHandler(cachedScore);
        } else {
            if (FacebookCombo.isSessionValid()) {
                string aesToken = SimplerAES.fasteCrypte(FacebookCombo.getAccessToken());
                shared().request("leaderboard/", HTTPVerb.POST, new Dictionary<string, object>() { {"t", aesToken} }, delegate(string error, object result) {
                    // For a dictionary result, this branch runs unless the result carries an
                    // errorId other than the invalid-token one. The invalid-token case also enters
                    // here and is split off below.
                    if (result != null && !(isTokenValide(result) && (result as Dictionary<string, object>).ContainsKey("errorId"))) {


                        if (isTokenValide(result)) {
                            AkUser[] akScores = buildListScoreObject(result);

                            // This persisted XML copy is what a later failed or rejected request
                            // falls back to.
                            KeyValueStorage.shared().setString(getFriendsScoreCacheKey, Helper.XmlSerializeToString(akScores));

                            ObjectCache.shared().store(cacheKeyGetScore, akScores, cacheTimeSec);
                            completionHandler(akScores);
                        } else {
                            // Ends the session; completionHandler is not called on this path.
                            FacebookConnect.invalidateSession();
                        }


                    } else {
                        // On a missing result or an error, the last persisted leaderboard is
                        // re-cached and returned, or null when none was ever saved.
                        string xmlScore = KeyValueStorage.shared().getString(getFriendsScoreCacheKey, String.Empty);
                        if (!string.IsNullOrEmpty(xmlScore)) {
                            AkUser[] akScore = Helper.XmlDeserializeFromString<AkUser[]>(xmlScore);
                            ObjectCache.shared().store(cacheKeyGetScore, akScore, cacheTimeSec);
                            completionHandler(akScore);
                        } else {
                            completionHandler(null);
                        }
                    }
                });
            } else {
                // Without a session, the handler gets null at once.
                completionHandler(null);
            }
        }
    }

    static string signe(string message)
    {
        return Helper.sha1Hex(message + "YOUR_SIGNING_SALT");
    }

    public static void postScore(double score, Action<bool> completionHandler = null)
    {
        if (FacebookCombo.isSessionValid()) {
            string tokenFB = SimplerAES.fasteCrypte(FacebookCombo.getAccessToken());
            // The signature covers the score's string form followed by the encrypted token, and
            // both are sent alongside it.
            string tokenServer = signe(score.ToString() + tokenFB);
            shared().request("leaderboard/new-score", HTTPVerb.POST, new Dictionary<string, object>() {
                { "t", tokenFB },
                { "s", tokenServer },
                { "score", score.ToString() }
            }, delegate(string error, object result) {
                // Runs on every response, success or error.
                ObjectCache.shared().clear();
                if (completionHandler != null) {
                    // Success means no error message and a result that is exactly the string
                    // "true".
                    completionHandler(error == null && (result as string) == "true");
                }
            });
        } else if (completionHandler != null) {
            // With no session, an optional handler gets false at once.
            completionHandler(false);
        }
    }

    public static void getMyScore(Action<AkUser> completionHandler)
    {
        // Same lookup order as getScores: ObjectCache, then the network, then the persisted XML
        // copy.
        AkUser me = ObjectCache.shared().get<AkUser>(cacheKeyForMyScore);
        if (me != null) {
            completionHandler(me);
        } else if (FacebookCombo.isSessionValid()) {

            string tokenFB = SimplerAES.fasteCrypte(FacebookCombo.getAccessToken());

            shared().request("leaderboard/me/", HTTPVerb.POST, new Dictionary<string, object>() { {"t", tokenFB} }, delegate(string strMessage, object objResult) {
                // A dictionary without errorId is read as the user's own entry.
                if (objResult != null && !(objResult as Dictionary<string, object>).ContainsKey("errorId")) {
                    AkUser akScore = dicoToAkScore(objResult as Dictionary<string, object>);

                    if (akScore != null) {
                        KeyValueStorage.shared().setString(getMyScoreCacheKey, Helper.XmlSerializeToString(akScore));
                    }

                    // Stored with no explicit lifetime, unlike the leaderboard array.
                    ObjectCache.shared().store(cacheKeyForMyScore, akScore);

                    completionHandler(akScore);

                } else if (!isTokenValide(objResult)) {
                    // Token rejected: ends the session without calling completionHandler.
                    FacebookConnect.invalidateSession();
                } else {
                    // Any other failure falls back to the last persisted own score, or null.
                    string x = KeyValueStorage.shared().getString(getMyScoreCacheKey, String.Empty);
                    if (!string.IsNullOrEmpty(x)) {
                        AkUser akScore = Helper.XmlDeserializeFromString<AkUser>(x);
                        ObjectCache.shared().store(cacheKeyForMyScore, akScore);
                        completionHandler(akScore);
                    } else {
                        completionHandler(null);
                    }
                }
            });
        } else {
            completionHandler(null);
        }
    }

    public static void ConsumeCoupon (string coupon, Action<int, CouponReward> completionHandler)
    {
        // ErrorId == 0 : load success
        // ErrorId == 1 : error code
        // ErrorId == 2 : coupon not fond
        shared().request(
            "coupon/consume-now",
            HTTPVerb.POST,
            new Dictionary<string, object>() { { "coupon", coupon } },
            delegate (string msg, object result) {
                Utils.logObject(result);
                // A transport message or a missing result maps to ErrorId.unknow.
                if (msg != null || result == null) {
                    completionHandler(ErrorId.unknow, null);
                } else {
                    // Parse failures, such as a missing 'coins' key or a non-dictionary result,
                    // also report unknow through the catch.
                    try {
                        Dictionary<string, object> reward = result as Dictionary<string, object>;
                        if (reward.ContainsKey("errorId")) {
                            completionHandler(System.Convert.ToInt32(reward["errorId"]), null);
                        } else {
                            // Success is reported as id 0 together with the reward, which consume
                            // can credit later.
                            CouponReward couponReward = new CouponReward();
                            couponReward.coins = System.Convert.ToInt32(reward["coins"]);
                            couponReward.wrenches = System.Convert.ToInt32(reward["wrenches"]);
                            completionHandler(0, couponReward);
                        }
                    } catch (Exception) {
                        completionHandler(ErrorId.unknow, null);
                    }
                }
            }
        );
    }
}
