/*
 * Full-screen message overlay, reached through a static instance set in Awake. The three setters
 * pick a layout: text only, text with a bottom-anchored button, or a centred button with no text.
 * Each setter then shows the panel. Showing turns navigation history off and activates the
 * switcher camera; hide reverses both.
 */
using UnityEngine;

public class UIFullScreenMessage : MonoBehaviour {
    public UIPanel panel;
    public UILabel messageLabel;
    public UILabel buttonMessageLabel;
    public UIAnchor buttonAnchor;
    public OverlapSwitcher switcher;
    public GameObject button;


    /// <summary>
    /// The last instance to run Awake is the one Shared returns; before any Awake, Shared returns
    /// null.
    /// </summary>
    static UIFullScreenMessage instance;
    void Awake()
    {
        instance = this;
    }

    public static void noConnectionMessage()
    {
        Localization loc = Localization.instance;
        UIFullScreenMessage.Shared().setMessageWithButton(loc.Get("networkError"), loc.Get("ok"));
    }

    public static UIFullScreenMessage Shared()
    {
        return instance;
    }

    private void setActive(bool act)
    {
        NavigationList.Shared().historyActive = !act;
        panel.gameObject.SetActive(act);
        if(act)
        {
            switcher.activeCam();
        }
        else
        {
            switcher.disableCam();
        }

    }

    public void setMessage(string message)
    {
        messageLabel.gameObject.SetActive(true);
        messageLabel.text = message;
        button.SetActive(false);
        setActive(true);
    }

    public void setMessageWithButton(string message, string button)
    {
        // setButton moves the anchor to Center, so the anchor is set back to Bottom here.
        buttonAnchor.side = UIAnchor.Side.Bottom;
        messageLabel.gameObject.SetActive(true);
        messageLabel.text = message;
        this.button.SetActive(true);
        buttonMessageLabel.text = button;
        setActive(true);
    }

    public void setButton(string button)
    {
        buttonAnchor.side = UIAnchor.Side.Center;
        messageLabel.gameObject.SetActive(false);
        buttonMessageLabel.text = button;
        this.button.SetActive(true);
        setActive(true);
    }
    public void hide()
    {
        setActive(false);
    }
}
