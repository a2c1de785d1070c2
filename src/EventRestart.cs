/*
 * On click, reloads the current scene after a coroutine waits for the next fixed-update step.
 */
using System.Collections;
using UnityEngine;

public class EventRestart : MonoBehaviour
{
    private void OnClick()
    {
        base.StartCoroutine(this.restart());
    }

    private IEnumerator restart()
    {
        yield return new WaitForFixedUpdate();
        Application.LoadLevel(Application.loadedLevel);
        yield break;
    }
}
