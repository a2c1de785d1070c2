/*
 * Handles social login with read permissions and keeps a persisted flag that records whether the
 * user should be connected. connectWithPermissions binds the manager's session-opened and
 * login-failed events, starts the login, and reports a ConnectMessage through the stored callback;
 * either outcome unbinds both events. changeConnectionState(false), which invalidateSession calls,
 * clears the flag, saves storage and logs out.
 */
using System.Collections.Generic;
using System;
using Prime31;

public class FacebookConnect
{
    public enum ConnectMessage {
        gloablError,
        userDenied,
        success
    }

    /// <summary>
    /// Storage key for the flag that needToConnect reads and changeConnectionState writes.
    /// </summary>
    const string needToConnectedKey = "uifbconnectflow";

    static string[] readPermissionList = new string[] { "user_games_activity" };

    /// <summary>
    /// Callback for the login in progress; a new connectWithPermissions call on the same instance
    /// replaces it.
    /// </summary>
    Action<ConnectMessage> onReadPermissionCompleted;

    void unbindReadPermissionEvent()
    {
        FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
        FacebookManager.loginFailedEvent -= loginFailedEvent;
    }
    void sessionOpenedEvent()
    {
        // Unbinding first keeps each login to one reported outcome. Success also clears
        // ObjectCache, so results cached under an earlier session are not served.
        unbindReadPermissionEvent();
        onReadPermissionCompleted(ConnectMessage.success);
        ObjectCache.shared().clear();
    }

    void loginFailedEvent(P31Error error)
    {
        unbindReadPermissionEvent();
        // A failed login clears the connect flag and logs out before the callback receives the
        // status.
        changeConnectionState(false);
        onReadPermissionCompleted(getStatusByError(error));
    }

    ConnectMessage getStatusByError (P31Error error)
    {
        UnityEngine.Debug.Log("deined error message ios check" + error.message);
        // Classified only by the message text: text containing "user denied" gives userDenied, and
        // anything else gives gloablError.
        if (error.message.Contains("user denied")) {
            return ConnectMessage.userDenied;
        }
        return ConnectMessage.gloablError;
    }

    /// <summary>
    /// Requests the current permissions and reports true only when the single data entry holds
    /// every listed permission with a value that converts to 1.
    /// </summary>
    void graphPermissionCheck(string[] list, Action<bool> onCompleted)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("access_token", FacebookCombo.getAccessToken());
        Facebook.instance.graphRequest(
            "/me/permissions", 
            HTTPVerb.GET, 
            parameters, 
            delegate(string strMessage, object objResult) {
                Dictionary<string, object> dataList = objResult as Dictionary<string, object>;

                // A null or non-dictionary response reports false.
                if (dataList == null) {
                    onCompleted(false);
                    return;
                }
                List<object> arrayList = dataList["data"] as List<object>;

                // Any number of data entries other than one reports false.
                if (arrayList.Count == 1) {
                    Dictionary<string, object> data = arrayList[0] as Dictionary<string, object>;

                    bool isPermissionComplete = true;
                    for (int i = 0; i < list.Length; i++) {
                        if (data.ContainsKey(list[i])) {
                            object value = data[list[i]];
                            if (System.Convert.ToInt32(value) != 1) {
                                // Clearing the flag and breaking after reporting false makes
                                // onCompleted run once per response.
                                isPermissionComplete = false;
                                onCompleted(false);
                                break;
                            }
                        } else {
                            isPermissionComplete = false;
                            onCompleted(false);
                            break;
                        }
                    }

                    if (isPermissionComplete) {
                        onCompleted(true);
                    }
                } else {
                    onCompleted(false);
                }
            }
        );
    }

    /// <summary>
    /// The callback is stored before the events are bound, because either handler invokes it.
    /// </summary>
    public void connectWithPermissions(Action<ConnectMessage> onReadPermissionCompleted)
    {
        this.onReadPermissionCompleted = onReadPermissionCompleted;
        FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
        FacebookManager.loginFailedEvent += loginFailedEvent;

        FacebookCombo.loginWithReadPermissions(readPermissionList);
    }

    public static void invalidateSession ()
    {
        changeConnectionState(false);
    }

    /// <summary>
    /// Requests the user's id with the current token and only logs the message and result.
    /// </summary>
    public static void checkToken ()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("access_token", FacebookCombo.getAccessToken());
        Facebook.instance.graphRequest(
            "me?fields=id",
            HTTPVerb.GET,
            parameters,
            delegate (string strMessage, object objResult) {
                Utils.logObject(strMessage);
                Utils.logObject(objResult);
            }
        );
    }

    #region state to connect

    /// <summary>
    /// The flag is saved at once. Clearing it also logs out, while setting it to true does not log
    /// in.
    /// </summary>
    public static void changeConnectionState(bool bln)
    {
        KeyValueStorage.shared().setBool(needToConnectedKey, bln);
        KeyValueStorage.shared().save();
        if (!bln) {
            FacebookCombo.logout();
        }
    }

    /// <summary>
    /// Returns false when nothing was stored.
    /// </summary>
    public static bool needToConnect ()
    {
        return KeyValueStorage.shared().getBool(needToConnectedKey, false);
    }

    #endregion
}
