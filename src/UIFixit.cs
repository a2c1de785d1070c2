/*
 * Gives the player a timed chance to spend wrenches before the game ends. A countdown is drawn as
 * a shrinking fill next to the wrench cost, and navigation history stays off while it runs. If the
 * timer expires, the game ends. useit pauses the countdown, then spends wrenches or offers a
 * wrench pack. A successful spend resets life, kills every enemy, lowers the enemy level, returns
 * to the in-game page and turns history back on.
 */
using UnityEngine;
using System.Collections;

public class UIFixit : IgnoreTimeScale
{
    public UISprite timer;
    public UILabel amountNeedToUnlock;
    public float timerDuration = 1f;

    float timePassed = 0;

    private bool pause =false;

    void Start()
    {
        NavigationList.Shared().historyActive = false;
        amountNeedToUnlock.text = Wrenches.Shared().getWrenchesNeed().ToString();
        StartCoroutine(runTimer());
    }



   /// <summary>
   /// Uses the real-time delta from IgnoreTimeScale, so the countdown runs even with time scale
   /// zero. For example, with a duration of 1, the fill reads 0.75 after 0.25 s.
   /// </summary>
   IEnumerator runTimer()
    {
        while(timePassed < timerDuration)
        {
            if(pause)
            {
                yield return null;
            }
            else
            {
                float delta = UpdateRealTimeDelta();
                timePassed += delta;

                float percent = timePassed / timerDuration;

                timer.fillAmount = 1 - percent;

                yield return null;
            }


       }
        // After a successful fix, pause stays true, so the loop keeps yielding and endGame is not
        // reached.
        GPRelic.Shared().endGame();
    }

    void useit()
    {
        pause = true;

        Wrenches wrenches = Wrenches.Shared();
        int needWrenches = Wrenches.Shared().getWrenchesNeed();
        // When the player has too few wrenches, the purchase prompt runs; a cancelled or failed
        // purchase resumes the countdown.
        if(!tryToFixit(needWrenches))
        {
            UIGlobalStatic.askForWrenches(needWrenches, (bool validate, AkInApp.Product p) =>{
                if(validate)
                {
                    AkInApp.shared().unlock(p.unityId, (bool succed) =>
                        {
                            if(succed)
                            {
                                tryToFixit(needWrenches);
                            }
                            else
                            {
                                pause = false;
                            }
                        });
                }
                else
                {
                    pause = false;
                }
            });
        }
    }

    bool tryToFixit(int needWrenches)
    {
        Wrenches wrenches = Wrenches.Shared();
        if(wrenches.use(needWrenches))
        {
           Wrenches.Shared().incWrenches();
           GPRelic gpRelic = GPRelic.Shared();
           gpRelic.resetLife();
           Object[] enemisesLifes = FindObjectsOfType(typeof(ELEnemise)); 
           for(int i = 0; i < enemisesLifes.Length; i++)
           {
               (enemisesLifes[i] as ELEnemise).die(WeaponType.wrenches);
           }
           // Lowers the enemy level by two steps.
           EnemiseLevel.shared().down(2);
           Navigation.Open(NavigationPage.ingame);
           NavigationList.Shared().historyActive = true;
           return true;
        }
        return false;
    }
}
