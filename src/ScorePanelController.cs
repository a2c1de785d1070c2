/*
 * Ends a run on the score panel. Start offers the run's points to HightScore, whose result withHs
 * decides whether the high-score badge is shown. It then reconciles the local and remote high
 * scores, starts Display and resets missions. Display counts the label up, then reveals the next
 * button and, with a new high score, pops the badge in. syncHightScore can also be called on its
 * own with a completion callback.
 */
using UnityEngine;
using System.Collections;

public class ScorePanelController : IgnoreTimeScale {
    const int minScoreForAnimation = 10;

    const string keySyncedHs = "ws_synced_hight_score";
    public UILabel score;
    public GameObject next;
    public GameObject hightScore;
    public GameObject fxHightScore;
    void Start () {

        int currentScore = LevelProgression.points;
        bool withHs = HightScore.setHightScore(currentScore, false);
       
        syncHightScore();
        
        StartCoroutine(Display(currentScore, withHs));

        MissionRoot.Shared().reset();
	}

    IEnumerator Display(double score, bool withHs)
    {
        
        SoundFxBox.Shared().playScoreCalculating(true);

        // Scores under 10 are written at once; larger ones count up over 3.5 seconds.
        if (score < 10)
        {
            this.score.text = score.ToString();
        }
        else {
            StartCoroutine(Helper.startAnimationLabel(this.score, 0, score, 3.5f));

            // Wait Oneline animation
            float pauseEndTime = Time.realtimeSinceStartup + 3.5f;
            // Polls realtimeSinceStartup rather than scaled time, so the wait still ends while the
            // game's time scale is 0.
            while (Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return 0;
            }
        }

        yield return 0;

        next.SetActive(true);
        SoundFxBox.Shared().playScoreCalculating(false);

        if (withHs)
        {
            SoundFxBox.Shared().playHightScore(true);

            // The badge starts at 3.5 times its authored scale and zero alpha, then tweens back to
            // both over 0.25 seconds, so it shrinks into place while fading in.
            var endScale = hightScore.transform.localScale;
            var startScale = endScale * 3.5f;

            hightScore.transform.localScale = startScale;

            UIWidget widget = hightScore.GetComponent<UIWidget>();
            widget.alpha = 0;

            TweenScale.Begin(hightScore, 0.25f, endScale);
            TweenAlpha.Begin(hightScore, 0.25f, 1);

            hightScore.SetActive(true);
            fxHightScore.SetActive(true);
        }
    }

    void clickNext() {

        // The page is opened inactive so the leaderboard's type is set before the object
        // activates.
        GameObject ld = Navigation.OpenWithoutActivate(NavigationPage.endgame);
        ld.GetComponent<UILeaderboard>().pType = UILeaderboard.Type.endGame;
		ld.SetActive(true);
    }

    /// <summary>
    /// If the remote score is missing or lower, the local high score is posted and the callback
    /// runs once the post answers. If the remote score is higher, it is stored locally. With equal
    /// scores nothing changes. The callback runs in every branch when given.
    /// </summary>
    public static void syncHightScore(System.Action completionHandler = null)
    {
        int localHs = HightScore.getHightScore();

        AkLeaderboardFB fb = AkLeaderboardFB.Shared();

        AkWebServiceRequest.getMyScore((remoteScore) =>
        {
            if (remoteScore == null || localHs > remoteScore.score)
            {
                AkWebServiceRequest.postScore(localHs, (succed) =>
                {
                    if (completionHandler != null)
                        completionHandler();
                });
            }
            else if (localHs < remoteScore.score)
            {
                HightScore.setHightScore(remoteScore.score, false);

                if (completionHandler != null)
                    completionHandler();
            }
            else
            {
                if (completionHandler != null)
                    completionHandler();
            }


        });
    }
}
