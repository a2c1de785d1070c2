/*
 * Shows a tutorial bubble: a message panel placed by an anchor and sized by a stretch, with an
 * optional left or right arrow and an optional button. share() returns the last instance that ran
 * Awake. The first open overload takes an exact relative position and size, and can show a button
 * with a callback. The second takes a preset position, uses defaultRelativeSize and leaves the
 * button hidden.
 */
using System;
using UnityEngine;

public class UITutoView : MonoBehaviour
{
    #region vars
    public enum Position
    {
        top,
        bottom,
        center,
        free
    }

    public enum Arrow
    {
        left,
        right,
        none
    }

    public UIWidget arrowLeft;
    public UIWidget arrowRight;
    public UILabel message;
    public UIAnchor anchor;
    public GameObject panel;
    public UIStretch strech;
    public GameObject button;
    public UILabel buttonText;

    public Vector2 defaultRelativeSize;

    /// <summary>
    /// Preset offsets: top uses anchUp and bottom uses its negation, giving (0, 0.3) and (0, -0.3).
    /// </summary>
    static Vector2 anchUp = new Vector2 (0f, 0.3f);
    static Vector2 anchCenter = new Vector2 (0f, 0f);

    Transform anchorTr;
    private static UITutoView instance;
    /// <summary>
    /// Kept after the panel hides. A later open without a callback hides the button but leaves the
    /// old callback in place.
    /// </summary>
    private System.Action buttonCallback;
    #endregion

    #region interface
    public static UITutoView share ()
    {
        return instance;
    }

    void Awake ()
    {
        instance = this;
        anchorTr = GetComponent<Transform> ();
    }

    public void open (string message, Vector2 relativePos, Vector2 relativeSize, Arrow arrow = Arrow.none, System.Action onPress = null, string buttonText = "no butotn text")
    {

        // The button starts hidden; only buttonDisplay turns it back on, and only when a callback
        // is given.
        button.SetActive (false);

        this.message.text = message;
        anchor.enabled = true;
        anchor.relativeOffset = relativePos;
        strech.relativeSize = relativeSize;

        this.arrow (arrow);
        buttonDisplay (onPress, buttonText);

        panel.SetActive (true);
    }

    public void open (string message, Position pos = Position.center, Arrow arrow = Arrow.none)
    {
        button.SetActive (false);
        this.message.text = message;
        strech.relativeSize = defaultRelativeSize;

        switch (pos) {
        case UITutoView.Position.top:
            anchor.enabled = true;
            anchor.relativeOffset = anchUp;
            break;
        case UITutoView.Position.bottom:
            anchor.enabled = true;
            anchor.relativeOffset = -anchUp;
            break;
        case UITutoView.Position.center:
            anchor.enabled = true;
            anchor.relativeOffset = anchCenter;
            break;
        // free disables the anchor, so the panel stays wherever it currently is.
        case UITutoView.Position.free:
            anchor.enabled = false;
            break;
        }
        panel.SetActive (true);
        this.arrow (arrow);
    }

    /// <summary>
    /// Hides both arrows, then shows at most one; none leaves both hidden.
    /// </summary>
    void arrow (Arrow arrow)
    {
        arrowLeft.gameObject.SetActive (false);
        arrowRight.gameObject.SetActive (false);

        switch (arrow) {
        case Arrow.left:
            arrowLeft.gameObject.SetActive (true);
            break;
        case Arrow.right:
            arrowRight.gameObject.SetActive (true);
            break;
        }
    }

    void buttonDisplay (System.Action callback, string text)
    {
        if (callback != null) {
            buttonCallback = callback;
            buttonText.text = text;
            button.SetActive (true);
        }
    }

    /// <summary>
    /// Does nothing until an open call has supplied a callback.
    /// </summary>
    public void buttonClick ()
    {
        if (buttonCallback != null) {
            buttonCallback ();
        }
    }

    public void hide ()
    {
        panel.SetActive (false);
    }
    #endregion
}
