/*
 * Tracks a float life against a maximum stored in lifeReset. onHealtChange fires after every
 * change, and onDie fires at the end of the frame in which life drops to zero or below. A positive
 * imortal value is a floor that damage cannot push life below, so such an object never dies. On
 * death, life is refilled to the maximum right away.
 */
using UnityEngine;
using System.Collections;

public class Healt : MonoBehaviour {
  public delegate void Die();
  public delegate void HealtChange(float maxLife, float currentLife, bool isDead, bool isRemoving);

  public event HealtChange onHealtChange;
  public event Die onDie;

  /// Reset to see new value in editor
  public float life = 1.0f;

  /// Non destroable object
  public float imortal = 0.0f;

  /// <summary>
  /// Maximum life, copied from the inspector value in Awake and replaced by setMaxLife and setLife.
  /// </summary>
  float lifeReset;

  void Awake() {
    lifeReset = life;
  }

  /// <summary>
  /// True when life is at or above the maximum.
  /// </summary>
  public bool isFull() {
    return getMaxLife() <= life;
  }

  public void setMaxLife(float life) {
    lifeReset = life;
    this.life = life;

    if (onHealtChange != null) {
      onHealtChange(life, life, false, false);
    }
  }

  public float getMaxLife() {
    return lifeReset;
  }

  public void resetLife() {
    setMaxLife(getMaxLife());
  }

  /// <summary>
  /// Sets current and maximum together and raises no event.
  /// </summary>
  public void setLife(float pLife) {
    life = pLife;
    lifeReset = life;
  }

  /// <summary>
  /// With imortal 0.5, life 1 and damage 2, life goes to -1, is raised to 0.5, and false is
  /// returned; with imortal 0, listeners see life -1 and isDead, life refills, and true is
  /// returned.
  /// </summary>
  public bool rmLife(float amount) {
    life -= amount;
    
    // Check imortal.
    if (imortal > 0 && life < imortal) {
      life = imortal;
    }

    if (onHealtChange != null) {
      onHealtChange(lifeReset, life, (life <= 0), true);
    }

    if (life <= 0) {
      life = lifeReset;

      if (onDie != null) {
        // The death coroutine is only scheduled if onDie has a subscriber at this moment.
        StartCoroutine(applyDie());
      }
            
      return true;
    }
    
    return false;
  }
  
  /// This functions needs when bullet remove eneimes.
  /// Enemise after first die event changed any state after starting his Coroutine
  IEnumerator applyDie() {
    yield return new WaitForEndOfFrame();
    if (onDie != null) {
      onDie();
    }
    yield return null;
  }

  /// <summary>
  /// Healing is capped at the maximum and reported with isRemoving false.
  /// </summary>
  public void addLife(float ammount) {
    life += ammount;
    if (life > lifeReset) {
      life = lifeReset;
    }

    if (onHealtChange != null) {
      onHealtChange(lifeReset, life, false, false);
    }
  }
}
