/*
 * Shows a single modal dialog with one or two buttons. The static Open calls go to the last
 * instance that ran Awake. A null no text gives one centred yes button; otherwise yes and no
 * buttons appear side by side. The callbacks are kept in static events until onYes or onNo switch
 * the camera off, hide the panel and invoke the matching callback.
 */
using UnityEngine;

public class UIModal : MonoBehaviour
{
	private static event System.Action pressed;
    private static event System.Action cancel;

	public UILabel yes;
    public UILabel yesCenter;
    public UILabel no;

	public UILabel message;
	public GameObject panel;

    public GameObject btnYes;
    public GameObject btnNo;
    public GameObject btnYesCenter;

    public OverlapSwitcher switcher;

    private static UIModal instance;
	void Awake ()
	{
		instance = this;
	}

	public static void Open (string pMessage, string pYes)
	{
		instance.open (pMessage, pYes, null, null, null);
	}

	public static void Open (string pMessage, string pYes, string pNo, System.Action pPressed = null, System.Action pCancel = null)
	{
		instance.open (pMessage, pYes, pNo, pPressed, pCancel);
	}
    
    private bool hideViewLast;
    protected void open (string pMessage, string pYes, string pNo, System.Action pPressed, System.Action pCancel)
    {
      switcher.activeCam ();
		message.text = pMessage;
        no.gameObject.SetActive(!(pNo == null));
		if (pNo != null) {
			no.text = pNo;
			yes.text = pYes;
            btnYesCenter.SetActive(false);
            btnNo.SetActive(true);
            btnYes.SetActive(true);
		} else {
            yesCenter.text = pYes;
            btnYesCenter.SetActive(true);
            btnNo.SetActive(false);
            btnYes.SetActive(false);
		}

		// Assigning here replaces the callbacks of any earlier dialog, so only the latest Open's
		// actions run.
		pressed = pPressed;
        cancel = pCancel;

		panel.gameObject.SetActive (true);
	}

	public void onYes ()
	{
      switcher.disableCam ();
      panel.SetActive (false);

		if (pressed != null) {
			pressed ();
		}
	}

	public void onNo ()
	{
      switcher.disableCam ();
      panel.SetActive (false);
      if (cancel != null) {
			cancel ();
		}
	}
}
