/*
 * Shows the end-game root at once. When asked, it also reveals the high-score group after wait
 * seconds of real time, so the delay still elapses while the time scale is zero.
 */
using UnityEngine;
using System.Collections;

public class UIEndGameScore : MonoBehaviour {
    public GameObject root;
    public Transform heightScoreGroup;
    public float wait;

    public void enableHightScore(bool e)
    {
        root.SetActive(true);
        if(e)
        {
            StartCoroutine(enable());
        }
    }

    IEnumerator enable()
    {
        float pauseEndTime = Time.realtimeSinceStartup + wait;
        while(Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        heightScoreGroup.gameObject.SetActive(true);
    }

}
