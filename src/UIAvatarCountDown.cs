/*
 * Loads the player's and friends' remote scores once the connection check succeeds, and hides
 * itself otherwise. Each frame after loading, it targets the next friend to overtake and shows
 * that friend's avatar and the points still missing. When the player reaches the target, it clears
 * it and picks another.
 */
using UnityEngine;

public class UIAvatarCountDown : UIAvatar
{

    AkUser myScore;
    AkUser[] friendsScore;
    public UILabel score;
    public GameObject box;

    AkUser scoreToCompare;
    bool isDataLoaded = false;

    void Start()
    {
        UIFacebookConnectFlow.OnConnected(false, (bln) =>
        {
            if (bln)
            {
                AkWebServiceRequest.getMyScore((remoteMyScore) =>
                {
                    AkWebServiceRequest.getScores((remoteFriendsScore) =>
                    {
                        myScore = remoteMyScore;
                        friendsScore = remoteFriendsScore;
                        // Set only after both requests have answered, so Update never reads a
                        // half-filled state.
                        isDataLoaded = true;
                    });

                });
            }
            else
            {
                gameObject.SetActive(false);
            }
        });
    }

    void Update()
    {
        int currentScore = LevelProgression.points;

        if (isDataLoaded )
        {
            if (scoreToCompare == null)
            {
                scoreToCompare = findClosestScoreDown();

                if (scoreToCompare == null)
                {
                    box.SetActive(false);
                }
                else
                {
                    setAvatar(scoreToCompare);
                    box.SetActive(true);
                }
            }

            if (scoreToCompare != null)
            {
                // A diff of 0 or less means the friend is reached. Clearing the target makes the
                // next frame search again, and the box hides when no higher score is left.
                int diff = scoreToCompare.score - currentScore;

                if (diff <= 0)
                {
                    scoreToCompare = null;
                }
                else
                {
                    score.text = diff.ToString();
                }
            }
        }
    }

    AkUser findClosestScoreDown()
    {


        // Scans from the end and returns the first friend above the current points. For example,
        // with scores 500, 300, 120 and 150 points, index 2 fails and index 1 returns 300. This is
        // the nearest higher score only when the array runs from high to low.
        for (int i = friendsScore.Length - 1; i >= 0; i--)
        {
            if (friendsScore[i].score > LevelProgression.points){
                return friendsScore[i];
            }
        }

        return null;
    }
}
