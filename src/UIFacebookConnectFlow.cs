/*
 * Checks for a Facebook session and, when asked, runs the login flow, reporting through a bool
 * callback. The Facebook library is initialised once, on first use. A valid session gives true at
 * once. With forceConnect, a pending need to connect and network access, startFlow shows a waiting
 * message and requests permissions. When offline, a no-connection message is shown and false is
 * reported. In every other case false is reported immediately.
 */
using Prime31;
using UnityEngine;

public class UIFacebookConnectFlow
{
    /// <summary>
    /// Static, so initialisation happens once for the whole process rather than once per call.
    /// </summary>
    static bool isInit = false;

    static void init()
    {
        if(isInit == false)
        {
            FacebookCombo.init();
            isInit = true;
        }
    }


    public static void OnConnected(bool forceConnect, System.Action<bool> onCompleted)
    {
        init();
        if(FacebookCombo.isSessionValid())
        {
            onCompleted(true);
        }
        else
           if(forceConnect && FacebookConnect.needToConnect())
        {
             if(!Helper.isConnected())
             {
                UIFullScreenMessage.noConnectionMessage();
                onCompleted(false);
             }
            else
            {
                startFlow(onCompleted);
            }

        }
        else
        {
            onCompleted(false);
        }
    }
    
    private static void startFlow(System.Action<bool> onCompleted)
    {
        FacebookConnect facebookConnect = new FacebookConnect();
        Localization loc = Localization.instance;
        string ok = loc.Get("ok");
        UIFullScreenMessage.Shared().setMessage(loc.Get("fbLoginRequest"));
        facebookConnect.connectWithPermissions((messageRead) =>
        {
            if (messageRead == FacebookConnect.ConnectMessage.gloablError)
            {
                UIFullScreenMessage.Shared().setMessageWithButton(loc.Get("fbGloablError"), ok);
                FacebookConnect.changeConnectionState(false);
            }
            else if (messageRead == FacebookConnect.ConnectMessage.userDenied)
            {
                UIFullScreenMessage.Shared().setMessageWithButton(loc.Get("fbLoginDenied"), ok);
                FacebookConnect.changeConnectionState(false);
            }
            else
            {
                string message;
                // The coin bonus text is used only when the unlock call returns true; otherwise
                // the plain connected text is shown.
                if(Money.Shared().unlockFacebookCoinsBonus(Config.Shared().loginFacebookCoinsReward))
                {
                    message = loc.Get("fbConnectThxReward").Replace(":coins", UtilUI.amountFormat(Config.Shared().loginFacebookCoinsReward));
                }
                else
                {
                    message = loc.Get("fbConnect");
                }

                UIFullScreenMessage.Shared().setMessageWithButton(message, ok);
                // Every result other than error or denial reaches this branch, but only the
                // success message yields true.
                onCompleted(messageRead == FacebookConnect.ConnectMessage.success);
            }
        });
    }

  
}
