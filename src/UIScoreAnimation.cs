/*
 * Animates a score label and, optionally, a high score label. intScoreAnimation writes the points
 * and copies each label's duration into its AkTweenScale and AkShowLabel. It then runs a coroutine
 * that triggers the score effects and, one score duration later, the high score effects if
 * withHeightScore is set.
 */
using UnityEngine;
using System.Collections;

public class UIScoreAnimation : MonoBehaviour
{
  public int points;
  public bool withHeightScore;
  public UILabel scoreLabel;
  public float scoreFxDuration;
	
  public UILabel heightScoreLabel;
  public float heightScoreFxDuration;

  AkTweenScale scoreScale;
  private AkShowLabel scoreShow;

  private AkTweenScale heightScoreScale;
  private AkShowLabel heightScoreShow;

  public void intScoreAnimation ()
  {
    scoreLabel.text = UtilUI.amountFormat (points);

    scoreScale = scoreLabel.GetComponent<AkTweenScale> ();
    scoreShow = scoreLabel.GetComponent<AkShowLabel> ();

    scoreScale.duration = scoreFxDuration;
    scoreShow.duration = scoreFxDuration;

    heightScoreScale = heightScoreLabel.GetComponent<AkTweenScale> ();
    heightScoreShow = heightScoreLabel.GetComponent<AkShowLabel> ();
		
    heightScoreScale.duration = heightScoreFxDuration;
    heightScoreShow.duration = heightScoreFxDuration;

    StartCoroutine (run ());
  }

  IEnumerator run ()
  {
    scoreScale.scaleNow = true;
    scoreShow.showNow = true;
    // With scoreFxDuration 0.5, the high score effect starts 0.5 seconds after the score effect.
    yield return new WaitForSeconds (scoreScale.duration);

    if (withHeightScore) {
      heightScoreScale.scaleNow = true;
      heightScoreShow.showNow = true;
    }
  }
}
