/*
 * Plays a level-up effect each time HeroLevel raises onUp. The effect enables the scale and
 * translate animations, shows the target, plays the level-up sound and hides the target after
 * duration seconds. A level-up raised while this object is inactive is remembered and played on
 * the next enable.
 */
using UnityEngine;
using System.Collections;

public class UILevelUpTrigger : MonoBehaviour
{
  public float duration = 2f;
  public UIScale scale;
  public UITranslate translate;
  public GameObject target;

  private bool needToNotify = false;

  void Start ()
  {
    scale.duration = duration;
    translate.duration = duration;
    HeroLevel.shared ().onUp += onLevlUp;
  }

  void OnEnable ()
  {
    if (needToNotify) {
      onLevlUp ();
    } else if (target.activeSelf) {
      target.SetActive (false);
    }
  }

  void OnDestroy ()
  {
    HeroLevel.shared ().onUp -= onLevlUp;
  }

  void onLevlUp ()
  {
    if (this.gameObject.activeInHierarchy) {
      scale.enabled = true;
      translate.enabled = true;
      target.SetActive (true);
      StartCoroutine (hideDelay (duration));
      SoundFxBox.Shared ().playLevelup ();
      needToNotify = false;
    } else {
      needToNotify = true;
    }
  }

  IEnumerator hideDelay (float delay)
  {
    yield return new WaitForSeconds (delay);
    target.SetActive (false);
  }
}
