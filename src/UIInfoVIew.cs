/*
 * Shows a single info banner. The static Show and Hide forward to the last instance that ran
 * Awake. Showing sets the label, slides the box to relShowPos and starts a hide coroutine. After
 * the given duration plus the slide time, that coroutine slides the box back to its Awake position
 * and turns the panel off.
 */
using UnityEngine;
using System.Collections;

public class UIInfoVIew : MonoBehaviour
{

  private const float fxDuration = 2f;
  public UILabel text;
  public GameObject panel;
  public GameObject box;
  public Vector3 relShowPos = Vector3.zero;

  private Vector3 relHidePos;
  private static UIInfoVIew instance;

  void Awake ()
  {
    instance = this;
    relHidePos = box.transform.localPosition;
  }

  public static void Show (string icoName, string title, string text, float duration = UIInfoVIew.fxDuration)
  {
    instance.show (icoName, title, text, duration);
  }

  public static void Hide ()
  {
    instance.forceHide ();
  }
	
  void forceHide ()
  {
    // Stops a pending hide so it cannot close a banner opened after this one.
    StopCoroutine ("hide");
    panel.SetActive (false);
  }
	
  public void show (string icoName, string pTitle, string pText, float duration)
  {
    if (panel.activeSelf) {
      forceHide ();
    }
    text.text = pText;
    display (duration);
  }

  void display (float duration)
  {
    TweenPosition.Begin (box, UIInfoVIew.fxDuration, relShowPos);
    panel.SetActive (true);
    // With the default duration of 2, hide waits 2 + 2 = 4 seconds: the 2 second slide-in, then 2
    // seconds fully shown.
    StartCoroutine ("hide", duration + UIInfoVIew.fxDuration);
  }

  IEnumerator hide (float duration)
  {
    yield return new WaitForSeconds (duration);
    TweenPosition.Begin (box, UIInfoVIew.fxDuration, relHidePos);
    yield return new WaitForSeconds (UIInfoVIew.fxDuration);
    panel.SetActive (false);
  }
}
