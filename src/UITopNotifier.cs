/*
 * Slides a mission banner in from hidePos to showPos, showing the mission's description, progress
 * and an optional 3D model, then slides it out. notify is the entry point, reached through
 * shared(), which returns the last instance to run Awake. When startDealy runs, it notifies each
 * getXTotem mission after two seconds. The waits count real time, so the banner keeps its timing
 * when the time scale changes. A completed mission also gets a badge that scales and fades in once
 * the slide-in ends.
 */
using System.Collections;

using UnityEngine;

public class UITopNotifier : MonoBehaviour
{
    #region vars
    private const float transitionDuration = 1f;
    public UILabel title;
    public AkUIProgressStreach progress;
    public Transform handler3D;
    public GameObject bg;
    public UIPanel panel;
    public GameObject completed;
    public Vector3 hidePos;
    public Vector3 showPos;
    public TweenScale tscale;
    public TweenAlpha tAlpha;
    private static UITopNotifier instance;

    private Transform trCompleted;
    /// <summary>
    /// Badge scale captured at Awake; each showCompleted restores it before the effect replays.
    /// </summary>
    private Vector3 trLocalScale;

    private Transform _bgTr;
    #endregion

    public Transform bgTr {
        get {
            if (_bgTr == null) {
                _bgTr = bg.transform;
            }
            return _bgTr;
        }
    }

    void Awake ()
    {
        instance = this;

        trCompleted = completed.transform;
        trLocalScale = trCompleted.localScale;
    }

    void Start ()
    {
    }

    IEnumerator startDealy ()
    {
        yield return new WaitForSeconds (2f);
        MissionRoot.Shared ().eachItem (delegate(MissionRoot.ItemBase i) {
            if (i.param.type == MissionItem.getXTotem) {
                notify (i);
            }
        });
    }

    public static UITopNotifier shared ()
    {
        return instance;
    }

    public void notify (MissionRoot.ItemBase item, float duration = 6f)
    {
        // A banner still on screen is replaced: its hide and badge coroutines stop.
        StopAllCoroutines ();
        completed.SetActive (false);
      
        title.text = item.getDescription ();
        progress.value = item.completedPercent;

        // Removes the previous banner's models before attaching new ones. Destroy is deferred to
        // the end of the frame, so childCount and the indices stay valid in this loop.
        for (int i = 0; i < handler3D.childCount; i++) {
            Destroy (handler3D.GetChild (i).gameObject);
        }

        GameObject child3d = null;
        // Only enemy-kill missions get an enemy model, and only getXTotem missions get a gear
        // model; other kinds show none.
        if (item.param.type == MissionItem.killEnemieOfType || item.param.type == MissionItem.killEnemieOfTypeWithWeapon) {
            child3d = MissionHandler.attachEnemise(item.getSourceOf3dObject(), handler3D);
        } else if (item.param.type == MissionItem.getXTotem) {
            child3d = MissionHandler.attachGear (item.getSourceOf3dObject (), handler3D);
        }
        if (child3d != null) {
            Helper.ChangeLayersRecursively (child3d.transform, 29);
        }

        // bg is put back at hidePos, while the slide-in tween moves the panel object, not bg.
        bgTr.localPosition = hidePos;
        panel.gameObject.SetActive (true);

        TweenPosition.Begin (panel.gameObject, transitionDuration, showPos);

        // A completed mission shows a full bar whatever completedPercent said, plus the badge.
        if (item.isCompleted ()) {
            progress.value = 1f;
            StartCoroutine (showCompleted ());
        
        }

        // hide runs alongside showCompleted. With the default 6 seconds, the banner holds until 5
        // seconds after notify, slides out for 1 second and is switched off at 6 seconds.
        StartCoroutine (hide (duration));
    }

    /// <summary>
    /// Waits out the one-second slide-in in real time, with the badge at alpha 0. It then shows the
    /// badge and restarts its scale and alpha tweens from the beginning by zeroing their factors.
    /// </summary>
    IEnumerator showCompleted ()
    {
        float td = 0.25f;
        trCompleted.localScale = trLocalScale;

        UIWidget widget = completed.GetComponent<UIWidget> ();
        widget.alpha = 0f;

        float waitEnd = Time.realtimeSinceStartup + transitionDuration;
        while (waitEnd > Time.realtimeSinceStartup) {
            yield return null;
        }
        completed.SetActive (true);

        tscale.mFactor = 0f;
        tAlpha.mFactor = 0f;

        tscale.enabled = true;
        tAlpha.enabled = true;
    }

    IEnumerator hide (float duration)
    {
        // Subtracts the slide-out time so the whole banner, exit included, lasts duration; any
        // duration of 1 second or less skips the hold.
        float waitEnd = Time.realtimeSinceStartup + (duration - transitionDuration);
        while (waitEnd > Time.realtimeSinceStartup) {
            yield return null;
        }

        TweenPosition.Begin (panel.gameObject, transitionDuration, hidePos);
        waitEnd = Time.realtimeSinceStartup + transitionDuration;
        while (waitEnd > Time.realtimeSinceStartup) {
            yield return null;
        }
        panel.gameObject.SetActive (false);
    }
}
