// Stand-in for Prime31's Facebook plug-in (FacebookCombo, FacebookManager, Facebook): no network, a local session and an in-memory social graph (FacebookGraph).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    public static class FacebookGraph
    {
        public class User { public string id; public string name; public bool installed; }

        public class AppRequest { public string id; public string fromId; public string toId; public string data; public string message; }

        public static User me;
        public static List<User> friends;
        public static List<AppRequest> requests;
        public static List<string> permissions;
        public static List<Dictionary<string, object>> feed;
        static int nextId;

        static FacebookGraph() { reset(); }

        public static void reset()
        {
            me = new User { id = "100000000000001", name = "Local Player", installed = true };
            friends = new List<User>();
            requests = new List<AppRequest>();
            permissions = new List<string>();
            feed = new List<Dictionary<string, object>>();
        }

        public static User addFriend(string id, string name, bool installed = true)
        {
            User u = new User { id = id, name = name, installed = installed };
            friends.Add(u);
            return u;
        }

        public static AppRequest addRequest(string fromId, string toId, string data, string message = "")
        {
            AppRequest r = new AppRequest { id = newId(), fromId = fromId, toId = toId, data = data, message = message };
            requests.Add(r);
            return r;
        }

        internal static string newId() { return (900000000000000 + ++nextId).ToString(); }

        internal static User find(string id)
        {
            return id == me.id ? me : friends.FirstOrDefault(f => f.id == id);
        }

        internal static Dictionary<string, object> userObject(string id)
        {
            User u = find(id);
            return new Dictionary<string, object> { { "id", id }, { "name", u == null ? "" : u.name } };
        }
    }

    public static class FacebookManager
    {
        public static event Action sessionOpenedEvent;
        public static event Action<P31Error> loginFailedEvent;

        internal static void raiseSessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }

        internal static void raiseLoginFailed(P31Error error) { if (loginFailedEvent != null) loginFailedEvent(error); }
    }

    public static class FacebookCombo
    {
        static string accessToken;
        static int sessionCounter;
        static string nextLoginError;

        /// <summary>
        /// Does nothing, whereas Prime31 sets up the native Facebook SDK here.
        /// </summary>
        public static void init() { }

        public static bool isSessionValid() { return accessToken != null; }

        public static string getAccessToken() { return accessToken ?? string.Empty; }

        /// <summary>
        /// Shows no dialog: unless a failure was queued, every asked permission is granted, a
        /// made-up token is set and sessionOpenedEvent fires before the call returns, whereas
        /// Prime31 reports the result later, after the user answers.
        /// </summary>
        public static void loginWithReadPermissions(string[] permissions)
        {
            if (nextLoginError != null) {
                string message = nextLoginError;
                nextLoginError = null;
                accessToken = null;
                FacebookManager.raiseLoginFailed(new P31Error(message));
                return;
            }
            accessToken = "token-" + FacebookGraph.me.id + "-" + ++sessionCounter;
            foreach (string p in permissions ?? new string[0]) {
                if (!FacebookGraph.permissions.Contains(p)) FacebookGraph.permissions.Add(p);
            }
            FacebookManager.raiseSessionOpened();
        }

        public static void logout() { accessToken = null; }

        // Test hooks: the next login fails with this message, or is denied by the user.
        public static void failNextLogin(string message) { nextLoginError = message; }

        public static void denyNextLogin() { nextLoginError = "login failed: user denied the permissions"; }
    }

    public class Facebook
    {
        public static readonly Facebook instance = new Facebook();

        public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
        {
            // Gives a blank 50 by 50 texture at once instead of downloading the user's picture.
            if (completionHandler != null) completionHandler(new Texture2D(50, 50));
        }

        public void graphRequest(string path, HTTPVerb httpVerb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
        {
            string error = null;
            object result = null;
            if (!FacebookCombo.isSessionValid()) {
                error = "session invalid";
            } else {
                // Text after '?' is dropped, so query parameters such as fields or limit have no
                // effect, unlike the Graph API, and the answer comes from FacebookGraph before the
                // call returns.
                result = answer(path.Split('?')[0].Trim('/'), httpVerb, parameters ?? new Dictionary<string, object>());
                if (result is string) {
                    error = (string)result;
                    result = null;
                }
            }
            if (completionHandler != null) completionHandler(error, result);
        }

        static string param(Dictionary<string, object> parameters, string key)
        {
            object v;
            return parameters.TryGetValue(key, out v) && v != null ? v.ToString() : "";
        }

        static Dictionary<string, object> data(IEnumerable<object> items)
        {
            return new Dictionary<string, object> { { "data", items.ToList() } };
        }

        static object answer(string path, HTTPVerb verb, Dictionary<string, object> parameters)
        {
            FacebookGraph.User me = FacebookGraph.me;
            if (path == "me" && verb == HTTPVerb.GET) {
                return new Dictionary<string, object> { { "id", me.id }, { "name", me.name } };
            }
            if (path == "me/permissions" && verb == HTTPVerb.GET) {
                var granted = new Dictionary<string, object> { { "installed", 1.0 } };
                foreach (string p in FacebookGraph.permissions) granted[p] = 1.0;
                return data(new object[] { granted });
            }
            if (path == "me/friends" && verb == HTTPVerb.GET) {
                return data(FacebookGraph.friends.Select(f => {
                    var o = new Dictionary<string, object> { { "id", f.id }, { "name", f.name } };
                    if (f.installed) o["installed"] = true;
                    return (object)o;
                }));
            }
            if (path == "me/apprequests" && verb == HTTPVerb.GET) {
                return data(FacebookGraph.requests.Where(r => r.toId == me.id).Select(r => (object)new Dictionary<string, object> {
                    { "id", r.id }, { "from", FacebookGraph.userObject(r.fromId) }, { "to", FacebookGraph.userObject(r.toId) },
                    { "data", r.data }, { "message", r.message }
                }));
            }
            if (path == "me/apprequests" && verb == HTTPVerb.POST) {
                string[] to = param(parameters, "to").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (to.Length == 0 || to.Any(id => FacebookGraph.find(id) == null)) return "invalid recipients";
                string requestId = FacebookGraph.newId();
                foreach (string id in to) {
                    FacebookGraph.requests.Add(new FacebookGraph.AppRequest {
                        id = requestId, fromId = me.id, toId = id, data = param(parameters, "data"), message = param(parameters, "message")
                    });
                }
                return new Dictionary<string, object> { { "request", requestId }, { "to", to.Cast<object>().ToList() } };
            }
            if (path == "me/feed" && verb == HTTPVerb.POST) {
                string postId = me.id + "_" + FacebookGraph.newId();
                var post = new Dictionary<string, object>(parameters) { ["id"] = postId };
                FacebookGraph.feed.Add(post);
                return new Dictionary<string, object> { { "id", postId } };
            }
            if (verb == HTTPVerb.DELETE && FacebookGraph.requests.Any(r => r.id == path && r.toId == me.id)) {
                FacebookGraph.requests.RemoveAll(r => r.id == path && r.toId == me.id);
                return new Dictionary<string, object> { { "success", true } };
            }
            // Any path or verb not handled above returns this error text instead of reaching
            // Facebook.
            return "unknown graph path: " + verb + " " + path;
        }
    }
}
