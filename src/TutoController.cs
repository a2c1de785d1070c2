/*
 * Runs the first-play tutorial as a chain of steps. Each run method prepares the UI, shows a
 * message through view and subscribes a handler. When that handler fires, it unsubscribes and
 * calls run with the next step. The order is fireStick, moveStick, protectTower,
 * unlockOtherWeapon, then exploreShip, after which the tutorial is marked done. Separately,
 * OnEnable subscribes one-off hints for the speed trigger, the rocket launcher and the leveling
 * panel. Each hint is guarded by a stored flag. Delays use real time, so they run while the game's
 * time scale is 0.
 */
using System;
using System.Collections;
using UnityEngine;

public class TutoController : MonoBehaviour
{
    public enum Step
    {
        fireStick,
        moveStick,
        protectTower,
        exploreShip,
        pickupWeapon,
        unlockOtherWeapon,
        completeMission
    }

    /// <summary>
    /// showTuto becomes true only when the last step completes. The other three flags record
    /// whether each hint has been seen.
    /// </summary>
    static StoredBoolean showTuto = new StoredBoolean("__needTuto");
    static StoredBoolean tutoSpeedTrigger = new StoredBoolean("_tuto_speedTrigger");
    static StoredBoolean tutoRocketLauncher = new StoredBoolean("_tuto_rocket");
    static StoredBoolean tutoLeveling = new StoredBoolean("_tuto_leveling");

    public UITutoView view;

    public VPadSticky left;
    public VPadSticky right;

    public GameObject arrowGameObject;
    protected Step current;

    void Start()
    {
        // Before step one, every PlayerPrefs key is deleted.
        if (! showTuto.value)
        {
            PlayerPrefs.DeleteAll();
            run(Step.fireStick);
        }
    }

    /// <summary>
    /// current is set before dispatch so handlers with two completion paths, such as
    /// runMoveStickEventEnd, can tell whether their step is still active.
    /// </summary>
    void run(Step s)
    {
        current = s;

        switch (s)
        {
            case Step.fireStick:
                runFireStick();
                break;
            case Step.moveStick:
                runMoveStick();
                break;
            case Step.protectTower:
                runProtectTower();
                break;
            case Step.exploreShip:
                runExploreShip();
                break;
            case Step.unlockOtherWeapon:
                runUnlockOtherWeapon();
                break;
        }
    }

    // Step.fireSticke
    void runFireStick()
    {
        // Freezes normal play for the tutorial: enemy popping stops, navigation history is off,
        // bonus boxes stop spawning and the relic's imortal is 100. The final step restores each
        // of these. All UI handlers are hidden, then only the red stick is shown.
        var popingSteps = PopingSteps.share();
        popingSteps.popingActive(false);
        NavigationList.Shared().historyActive = false;
        BonusBoxSpawn.share().autopoping(false);
        GPRelic.Shared().healt.imortal = 100;

        UIHandler.each((h, id) =>
        {
            h.gameObject.SetActive(false);
        });

        UIHandler.eachWithId(UIHandler.ID.RedStick, (h, id) =>
        {
            h.gameObject.SetActive(true);
        });

        view.open(Localization.instance.Get("tutoFireController"), UITutoView.Position.bottom, UITutoView.Arrow.right);

        right.mHandlerStick += runFireStickEvent;
    }

    #region Step.fireStick
    /// <summary>
    /// The stick raises events continuously, so this guard makes only the first input schedule the
    /// step change.
    /// </summary>
    bool isRunFireStickEvent = false;

    void runFireStickEvent(Vector3 dir, float force)
    {
        if (!isRunFireStickEvent)
        {
            isRunFireStickEvent = true;
            // Unsubscribing happens inside the delayed callback. Input during the 1.5 seconds
            // still reaches the handler, where the guard ignores it.
            execWithDelay(1.5f, () =>
            {
                right.mHandlerStick -= runFireStickEvent;
                run(Step.moveStick);
            });
        }
    }
    #endregion

    #region Step.MoveSticke
    bool isRunMoveStickEvent = false;

    /// <summary>
    /// The step can end two ways: 1.5 seconds after the first left-stick input, or when the player
    /// leaves the relic trigger. Whichever comes first advances it.
    /// </summary>
    void runMoveStick()
    {
        UIHandler.eachWithId(UIHandler.ID.BlueStick, (h, id) =>
        {
            h.gameObject.SetActive(true);
        });

        view.open(Localization.instance.Get("tutoMoveController"), UITutoView.Position.bottom, UITutoView.Arrow.left);

        left.mHandlerStick += runMoveStickEvent;

        TutoTriggerEvents.activeCollider(TutoTriggerEvents.Type.relic, true);
        TutoTriggerEvents.evTriggerExit += runMoveStickEventTriggerExit;
    }

    void runMoveStickEvent(Vector3 dir, float force)
    {
        if (!isRunMoveStickEvent)
        {
            isRunMoveStickEvent = true;

            execWithDelay(1.5f, () =>
            {
                runMoveStickEventEnd();
            });
        }
    }

    void runMoveStickEventTriggerExit(TutoTriggerEvents t)
    {
        runMoveStickEventEnd();
    }

    void runMoveStickEventEnd()
    {
        // Without this check the second path would run again. For example, a trigger exit arriving
        // after the timer already moved to protectTower would restart protectTower and subscribe
        // its handlers twice.
        if (current == Step.moveStick)
        {
            left.mHandlerStick -= runMoveStickEvent;
            TutoTriggerEvents.evTriggerExit -= runMoveStickEventTriggerExit;
            TutoTriggerEvents.activeCollider(TutoTriggerEvents.Type.relic, false);

            run(Step.protectTower);
        }
    }
    #endregion

    #region Step.protectTower
    /// <summary>
    /// Three enemies are spawned and the step ends after three deaths. The field is counted down as
    /// enemies die.
    /// </summary>
    int runProtectTowerDieCount = 3;
    /// <summary>
    /// Highlights the relic triggers, shows the message, counts enemy deaths and starts spawning.
    /// </summary>
    void runProtectTower()
    {
        TutoTriggerEvents.eachForType(TutoTriggerEvents.Type.relic, (ev) =>
        {
            Hightlighter.share().attach(ev.tr, 1.4f);
        });

        viewTop(Localization.instance.Get("tutoProtectTower"));

        ELEnemise.onEnemiseDie += runProtectTowerDie;

        StartCoroutine(runProtectTowerPoping());
    }

    IEnumerator runProtectTowerPoping()
    {
        var popingSteps = PopingSteps.share();

        int i = 0;

        // Pops three enemies one second apart, each at a random x between -5 and 5 with z fixed at
        // 20. This matches the starting death count of 3. Any enemy death decrements the count,
        // not only these three.
        while (i < 3)
        {
            yield return new WaitForSeconds(1);
            popingSteps.pop(new Vector3(UnityEngine.Random.Range(-5f, 5f), 0, 20));
            i++;
        }
    }

    void runProtectTowerDie()
    {
        runProtectTowerDieCount--;
        
        // After the third death, the handler unsubscribes, so the count stops changing. The next
        // step is unlockOtherWeapon; exploreShip comes after it.
        if (runProtectTowerDieCount <= 0)
        {
            ELEnemise.onEnemiseDie -= runProtectTowerDie;

            view.hide();
            Hightlighter.share().hide();

            run(Step.unlockOtherWeapon);
        }
    }

    #endregion

    #region Step.unlockOtherWeapon
    void runUnlockOtherWeapon()
    {
        // Hides both sticks, shows the shop button with its TweenScale enabled, and waits for a
        // panel to open.
        view.open(Localization.instance.Get("tutoUnlockWeapon"), new Vector2(0, 0.25f), new Vector2(0.7f, 0.15f), UITutoView.Arrow.none, null, "no butotn text");

        UIHandler.each((h, id) =>
        {
            
            if (id == UIHandler.ID.shop)
            {
                h.gameObject.SetActive(true);
                ((h.obj as TweenScale)).enabled = true;

            }

            if (id == UIHandler.ID.BlueStick ||
                id == UIHandler.ID.RedStick) {
                h.gameObject.SetActive(false);
            }

        });

        NavigationList.onPanelOpen += runUnlockOtherWeaponOpenPanel;
    }

    /// <summary>
    /// The handler removes itself first, so it reacts only to the first panel opened. It then tops
    /// the fortune up to 100: a fortune of 30 gets 70 added, while 150 gets nothing.
    /// </summary>
    void runUnlockOtherWeaponOpenPanel(NavigationList.Item i)
    {
        NavigationList.onPanelOpen -= runUnlockOtherWeaponOpenPanel;

        int currentFortune = Money.Shared().getFortune();
        int diff = 100 - currentFortune;
        if(diff > 0){
            Money.Shared().addMoney(diff, false);
        }

        view.open(Localization.instance.Get("tutoSelectWeapon"), new Vector2(0, -0.4f), new Vector2(0.7f, 0.15f), UITutoView.Arrow.none, null, "no butotn text");

        // Deferred to the end of the frame so the opened shop's items exist. It then hides the
        // back and more-coin buttons and every listed weapon item. The grid is repositioned to
        // close the gaps left behind.
        StartCoroutine(waitForUpdate(() =>
        {
            UIHandler.each((h, id) =>
            {
                if (id == UIHandler.ID.shopBack ||
                    id == UIHandler.ID.shopMoreCoin)
                {
                    h.gameObject.SetActive(false);
                }
            });

            LoadItemOnChilde.share.eachChildren((t, go) =>
            {
                if (t == WeaponType.speed ||
                    t == WeaponType.relicAddLife ||
                    t == WeaponType.pointMultiplier ||
                    t == WeaponType.relicMaxLife ||
                    t == WeaponType.rifle ||
                    t == WeaponType.rocket ||
                    t == WeaponType.mine)
                {
                    go.SetActive(false);
                    // This return only ends the lambda for the current child; the loop continues.
                    return;
                }
            });

            LoadItemOnChilde.share.grid.Reposition();

            PlayerLevel.evOnUpgrade += runUnlockOtherWeaponOnUpgrade;
        }));
    }

    /// <summary>
    /// The first upgrade of any weapon ends the shop step. It returns to the ingame page,
    /// reactivates every shop item, swaps the shop button for the sticks and starts exploreShip 0.5
    /// seconds later.
    /// </summary>
    void runUnlockOtherWeaponOnUpgrade(int level, WeaponType type)
    {
        PlayerLevel.evOnUpgrade -= runUnlockOtherWeaponOnUpgrade;
        view.hide();

        Navigation.Open(NavigationPage.ingame);

        LoadItemOnChilde.share.eachChildren((t, go) =>
        {
            go.SetActive(true);
        });
        LoadItemOnChilde.share.grid.repositionNow = true;

        UIHandler.each((h, id) =>
        {
            if (id == UIHandler.ID.shop)
            {
                h.gameObject.SetActive(false);
            }

            if (id == UIHandler.ID.BlueStick ||
                id == UIHandler.ID.RedStick)
            {
                h.gameObject.SetActive(true);
            }

        });

        execWithDelay(.5f, () =>
        {
            run(Step.exploreShip);
        });
    }

    #endregion

    /// <summary>
    /// Shows the guide arrow and enables the weaponCatch trigger colliders. Entering one spawns a
    /// weapon box there. The step ends when DropBoxCore reports that a weapon is held.
    /// </summary>
    void runExploreShip()
    {
        NavigationList.Shared().historyActive = false;
        arrowGameObject.SetActive(true);
        TutoTriggerEvents.activeCollider(TutoTriggerEvents.Type.weaponCatch, true);

        viewTop(Localization.instance.Get("tutoExploreShip"));

        TutoTriggerEvents.evTriggerEnter += runExploreShipEvEnter;
        DropBoxCore.shared().evHaveWeapon += runExploreShipEvWeaponTake;
    }

    void runExploreShipEvEnter(TutoTriggerEvents t)
    {
        if (t.type == TutoTriggerEvents.Type.weaponCatch)
        {
            var tr = t.option as Transform;

            // Uses the last unlocked weapon in PlayerLevel's order that has a box in the bonus list
            // (bulletgun always reads level 0 but has none), rifle if none.
            WeaponType wtSave = WeaponType.rifle;

            PlayerLevel.eachWeapon((wt, level) =>
            {
                if (level > -1 && BonusBoxSpawn.share().find(wt) != null)
                    wtSave = wt;
            });

            var b = BonusBoxSpawn.share().find(wtSave);
            b.tr.position = tr.position;
            b.gameObject.SetActive(true);
        }
    }

    void runExploreShipEvWeaponTake(bool have)
    {
        // On pickup, tears down both subscriptions and the arrow. The view hides after this frame,
        // and the back-to-tower message appears 2 seconds later. Enemy popping resumes, and the
        // next enemy death starts the ending.
        if (have)
        {
            TutoTriggerEvents.evTriggerEnter -= runExploreShipEvEnter;
            DropBoxCore.shared().evHaveWeapon -= runExploreShipEvWeaponTake;

            TutoTriggerEvents.activeCollider(TutoTriggerEvents.Type.weaponCatch, false);
            arrowGameObject.SetActive(false);

            StartCoroutine(waitForUpdate(() =>
            {
                view.hide();
            }));

            execWithDelay(2f, () =>
            {
                viewTop(Localization.instance.Get("tutoGoBackProtectTower"));
            });

            PopingSteps.share().popingActive(true);

            ELEnemise.onEnemiseDie += runExploreShipEvWeaponTakeEmpty;
        }
    }

    bool isRunExploreShipEvWeaponTakeEmpty = false;
    /// <summary>
    /// Finishes the tutorial on the first enemy death after pickup. showTuto and tips are stored at
    /// once. Five seconds later the ready message shows. Two seconds after that, all UI, navigation
    /// history and bonus spawning return and imortal is reset to 0. The view hides 3 seconds later.
    /// The guard absorbs further deaths until the delayed unsubscribe.
    /// </summary>
    void runExploreShipEvWeaponTakeEmpty()
    {
        if (!isRunExploreShipEvWeaponTakeEmpty)
        {
            isRunExploreShipEvWeaponTakeEmpty = true;

            showTuto.value = true;
            Tips.activeTips();

            execWithDelay(5f, () =>
            {
                ELEnemise.onEnemiseDie -= runExploreShipEvWeaponTakeEmpty;
                view.open(Localization.instance.Get("tutoReady"), new Vector2(0, 0.33f), new Vector2(0.4f, 0.3f), UITutoView.Arrow.none, null, "no butotn text");

                execWithDelay(2f, () =>
                {
                    UIHandler.each((h, id) =>
                    {
                        h.gameObject.SetActive(true);
                    });

                    NavigationList.Shared().historyActive = true;
                    BonusBoxSpawn.share().autopoping(true);
                    GPRelic.Shared().healt.imortal = 0;

                    execWithDelay(3, () =>
                    {
                        view.hide();
                    });
                });
            });
        }
    }

    #region hints events

    /// <summary>
    /// Runs on every enable. Each hint subscribes only while its stored flag is false, and
    /// globalPanelChange always subscribes.
    /// </summary>
    void OnEnable()
    {
        if (!tutoSpeedTrigger.value)
        {
            // A level below 0 means the speed weapon is locked. In that case the trigger collider
            // waits for its unlock upgrade; otherwise it is enabled now.
            if (PlayerLevel.getWeapon(WeaponType.speed) < 0)
            {
                PlayerLevel.evOnUpgrade += onSpeedTriggerUnlock;
            }
            else {
                TutoTriggerEvents.activeCollider(TutoTriggerEvents.Type.speedTrigger, true);
            }

            TutoTriggerEvents.evTriggerEnter += onSpeedTriggerclose;
            speedTrigger.onSpeedTriggerTake += onSpeedTriggerTake;
        }


        if (!tutoRocketLauncher.value)
        {
            WeaponBox.onWeaponBoxChange += onWeaponChangeRocketLauncher;
        }

        if (!tutoLeveling.value)
        {
            NavigationList.onPanelOpen += tutoLevelingPanelOpen;
        }

        //global panel change
        NavigationList.onPanelOpen += globalPanelChange;
    }

    /// <summary>
    /// Removes every hint handler unconditionally. In C#, removing a delegate that was never added
    /// leaves the event unchanged.
    /// </summary>
    void OnDisable()
    {
        disableSpeedTriggerEvent();
        WeaponBox.onWeaponBoxChange -= onWeaponChangeRocketLauncher;
        NavigationList.onPanelOpen -= tutoLevelingPanelOpen;
        NavigationList.onPanelOpen -= globalPanelChange;
    }

    #region tuto speed trigger
    void onSpeedTriggerUnlock(int level, WeaponType wt)
    {
        if (wt == WeaponType.speed)
        {
            PlayerLevel.evOnUpgrade -= onSpeedTriggerUnlock;
            TutoTriggerEvents.activeCollider(TutoTriggerEvents.Type.speedTrigger, true);
        }
    }

    void onSpeedTriggerclose(TutoTriggerEvents tt)
    {  
        // The hint appears only while the ingame page is current.
        if (tt.type == TutoTriggerEvents.Type.speedTrigger && NavigationList.Shared().currentItem.page == NavigationPage.ingame){
            Hightlighter.share().attach(tt.tr, .5f);
            viewTopHud(Localization.instance.Get("tutoEvSpeedTrigger"));
        }
 
    }

    void onSpeedTriggerTake()
    {
        disableSpeedTriggerEvent();
        Hightlighter.share().hide();

        tutoSpeedTrigger.value = true;

        execWithDelay(1.5f, () =>
        {
            view.hide();
        });
    }

    /// <summary>
    /// Shared by OnDisable and onSpeedTriggerTake, so the hint's events and collider are released
    /// the same way in both cases.
    /// </summary>
    void disableSpeedTriggerEvent()
    {
        PlayerLevel.evOnUpgrade -= onSpeedTriggerUnlock;
        TutoTriggerEvents.evTriggerEnter -= onSpeedTriggerclose;
        speedTrigger.onSpeedTriggerTake -= onSpeedTriggerTake;
        TutoTriggerEvents.activeCollider(TutoTriggerEvents.Type.speedTrigger, false);
    }
    #endregion

    #region rocket laucnher
    /// <summary>
    /// The first time the rocket becomes the boxed weapon, shows the hint for 4 seconds. The flag
    /// is stored only when that delay ends.
    /// </summary>
    void onWeaponChangeRocketLauncher(WeaponType wt)
    {

        if (wt == WeaponType.rocket)
        {
            WeaponBox.onWeaponBoxChange -= onWeaponChangeRocketLauncher;

            viewTopHud(Localization.instance.Get("tutoEvRocketLauncher"));

            execWithDelay(4, () =>
            {
                view.hide();
                tutoRocketLauncher.value = true;
            });
        }
    }
    #endregion

    /// <summary>
    /// Opening the leveling page shows the hint with an ok button. Pressing it hides the view,
    /// stores the flag and unsubscribes. Opening any other page while the hint is up hides it,
    /// tracked by tutoLevelingPanelOpenActive.
    /// </summary>
    void tutoLevelingPanelOpen(NavigationList.Item i)
    {
        if (i.page == NavigationPage.leveling)
        {
            tutoLevelingPanelOpenActive = true;
            view.open(Localization.instance.Get("tutoLeveling"), new Vector2(.25f, 0f), new Vector2(.45f, .9f), UITutoView.Arrow.none, () => {
                view.hide();
                tutoLeveling.value = true;
                NavigationList.onPanelOpen -= tutoLevelingPanelOpen;
            }, Localization.instance.Get("ok")); 

        }else if(tutoLevelingPanelOpenActive){
            tutoLevelingPanelOpenActive = false;
            view.hide();

        }
    }

    /// <summary>
    /// Only after the leveling hint has been seen, opening any page other than ingame hides
    /// whatever the view is showing.
    /// </summary>
    void globalPanelChange(NavigationList.Item i)
    {
        if (i.page != NavigationPage.ingame && tutoLeveling.value){
            view.hide();
        }

    }

    bool tutoLevelingPanelOpenActive = false;

    #endregion

    void execWithDelay(float delay, Action onDelayExpire)
    {
        StartCoroutine(execWithDelayCo(delay, onDelayExpire));
    }

    /// <summary>
    /// Polls real time at each frame end. For example, a delay of 1.5 started at t=10 runs the
    /// callback on the first frame end at or after 11.5.
    /// </summary>
    IEnumerator execWithDelayCo(float delay , Action onDelayExpire){
        var timeEnd = Time.realtimeSinceStartup + delay;

        while(timeEnd > Time.realtimeSinceStartup){
			yield return new WaitForEndOfFrame();
		} 

        onDelayExpire();
	}

	/// <summary>
	/// Defers the callback to the end of the current frame so changes made this frame have been
	/// applied.
	/// </summary>
	IEnumerator waitForUpdate(Action callback){
        yield return new WaitForEndOfFrame();
        callback();
    }

    /// <summary>
    /// viewTop and viewTopHud differ only in vertical position, 0.4 against 0.3.
    /// </summary>
    void viewTop(string message){
        view.open(message, new Vector2(0, .4f), new Vector2(.85f, .15f), UITutoView.Arrow.none, null, "no butotn text");
    }

    void viewTopHud(string message)
    {
        view.open(message, new Vector2(0, .3f), new Vector2(.85f, .15f), UITutoView.Arrow.none, null, "no butotn text");
    }
}
