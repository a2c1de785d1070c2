/*
 * Scene tests for the menu's missions, level-up, tutorial, hints, tips, layout effects and
 * developer tools. Each scene is built by hand from inactive GameObjects so inspector fields can
 * be set before startup. Tests then drive it with frames, simulated seconds, touches, key presses
 * and SendMessage. Builder helpers recreate prefab shapes (mission rows, modal, navigation pages,
 * tutorial view, UI handlers, virtual sticks) and return the component the test drives. Most tests
 * end by asserting the engine recorded no exceptions.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuProgressTests : PlayScene
{
    /// <summary>
    /// Add followed by immediate activation, for parts that need no setup before startup.
    /// </summary>
    static T On<T>(string n, GameObject p = null) where T : Component { var c = Add<T>(n, p); c.gameObject.SetActive(true); return c; }
    /// <summary>
    /// A plain GameObject under an optional parent, active unless told otherwise.
    /// </summary>
    static GameObject Go(string n, GameObject p = null, bool active = true) { var g = new GameObject(n); g.transform.parent = p?.transform; g.SetActive(active); return g; }
    static MissionParam P(MissionItem t, int goal) => new MissionParam { type = t, targetGoal = goal };
    /// <summary>
    /// A three-mission set: reach the total score, reach it in one game, and set a new high score.
    /// </summary>
    static MissionParam[] Set(int goal) => new[] { P(MissionItem.reachScore, goal), P(MissionItem.reachScoreInOneGame, goal), P(MissionItem.achiveNewHightScore, 0) };

    /// <summary>
    /// A progress bar whose UIStretch is where the tests read the fill from.
    /// </summary>
    static AkUIProgressStreach Bar(GameObject p) { var b = Add<AkUIProgressStreach>("bar", p); b.sprite = b.gameObject.AddComponent<UIStretch>(); b.gameObject.SetActive(true); return b; }

    /// <summary>
    /// Activates a mission handler and a root with one MissionList per argument; the first argument
    /// is the set in play.
    /// </summary>
    static MissionRoot Missions(params MissionParam[][] lists)
    {
        On<MissionHandler>("handler");
        var root = Add<MissionRoot>("missions");
        root.missionList = lists.Select(l => new MissionList { item = l }).ToArray();
        root.gameObject.SetActive(true);
        return root;
    }

    static SoundFxBox Sounds()
    {
        var fx = Add<SoundFxBox>("fx");
        fx.source = fx.gameObject.AddComponent<AudioSource>();
        // The clips are kept on the fx box so tests can compare fx.source.lastPlayed against them
        // by reference.
        fx.levelup = new AudioClip("levelup", 1);
        fx.buttonPress = new AudioClip("press", 1);
        fx.gameObject.SetActive(true);
        return fx;
    }

    // A mission row as the menu's prefab holds it, with its skip button.
    static MissionUI MissionPanel()
    {
        var row = Add<MissionUIItem>("row");
        var g = row.gameObject;
        row.description = On<UILabel>("text", g);
        row.checkbox = On<UICheckbox>("check", g);
        row.background = On<UISprite>("bg", g);
        row.background.gameObject.AddComponent<UIStretch>();
        row.handler3d = Go("3d", g).transform;
        row.progress = Bar(g);
        row.progressGo = row.progress.gameObject;
        row.noProgressGo = Go("noBar", g);
        var skip = On<UIForceUnlockMission>("skip", g);
        skip.button = Go("button", skip.gameObject);
        skip.mainLabel = row.description.gameObject.AddComponent<UILabelStreach>();
        skip.mainLabel.widgetContainer = row.background;
        var ui = Add<MissionUI>("missionUI");
        ui.source = g;
        ui.gameObject.AddComponent<UIGrid>().arrangement = UIGrid.Arrangement.Vertical;
        // The template row is activated before the MissionUI that uses it as source, then one
        // frame runs their startup.
        g.SetActive(true);
        ui.gameObject.SetActive(true);
        Engine.Frame();
        return ui;
    }

    static UIModal Modal()
    {
        var m = Add<UIModal>("modal");
        var g = m.gameObject;
        m.btnYes = (m.yes = On<UILabel>("yes", g)).gameObject;
        m.btnNo = (m.no = On<UILabel>("no", g)).gameObject;
        m.btnYesCenter = (m.yesCenter = On<UILabel>("ok", g)).gameObject;
        m.message = On<UILabel>("text", g);
        // The panel starts hidden, and tests read activeSelf to tell whether the dialog is up.
        m.panel = Go("panel", g, false);
        m.switcher = Add<OverlapSwitcher>("uiCamera");
        m.switcher.gameObject.AddComponent<UICamera>();
        m.switcher.gameObject.AddComponent<Camera>();
        m.switcher.uiRoot = m.switcher.gameObject.AddComponent<UIRoot>();
        m.switcher.gameObject.SetActive(true);
        g.SetActive(true);
        return m;
    }

    static NavigationList Pages()
    {
        Money.Shared();
        var nav = Add<NavigationList>("nav");
        // Four enablable pages, each with its own source object; ingame is current at the start.
        nav.items = new[] { NavigationPage.ingame, NavigationPage.pause, NavigationPage.leveling, NavigationPage.shop }
            .Select(p => new NavigationList.Item { page = p, type = NavigationList.Item.Type.enablable, source = new GameObject(p.ToString()) }).ToArray();
        nav.current = (nav.currentItem = nav.items[0]).source;
        nav.gameObject.SetActive(true);
        return nav;
    }

    /// <summary>
    /// Wraps a new active T in a UIHandler registered under the given id and returns the T.
    /// </summary>
    static T Handler<T>(UIHandler.ID id) where T : Component
    {
        var h = Add<UIHandler>(id.ToString());
        h.id = id;
        var c = On<T>("ui", h.gameObject);
        h.obj = c;
        h.gameObject.SetActive(true);
        return c;
    }

    static TutoController Tutorial()
    {
        var v = Add<UITutoView>("tutoView");
        var g = v.gameObject;
        v.arrowLeft = On<UIWidget>("left", g);
        v.arrowRight = On<UIWidget>("right", g);
        v.message = On<UILabel>("text", g);
        v.anchor = g.AddComponent<UIAnchor>();
        v.strech = g.AddComponent<UIStretch>();
        v.panel = Go("panel", g, false);
        v.button = (v.buttonText = On<UILabel>("button", g)).gameObject;
        g.SetActive(true);
        // Left inactive so callers can set the sticks and the arrow before activating it.
        var t = Add<TutoController>("tuto");
        t.view = v;
        return t;
    }

    static MissionUIItem[] Rows(MissionUI ui) => ui.GetComponentsInChildren<MissionUIItem>();

    [Fact]
    public void MenuProgressCompletingTheThreeMissionsLevelsTheHeroUpAndLoadsTheNextSet()
    {
        var fx = Sounds();
        Missions(Set(10), new[] { P(MissionItem.collectCoins, 3), P(MissionItem.KeepAliveRelic, 60), P(MissionItem.reachScore, 500) });
        var ui = MissionPanel();
        var banner = new GameObject("levelUpBanner");
        var trigger = Add<UILevelUpTrigger>("levelUp");
        trigger.target = banner;
        (trigger.scale = banner.AddComponent<UIScale>()).enabled = false;
        (trigger.translate = banner.AddComponent<UITranslate>()).enabled = false;
        trigger.gameObject.SetActive(true);
        Engine.Frame();
        Assert.Equal(3, Rows(ui).Length);

        // Ten points meet the goal of 10 in both score missions; the third mission still needs a
        // new high score.
        LevelProgression.points = 10;
        Assert.True(Rows(ui)[0].checkbox.isChecked);
        Assert.Equal(1, HeroLevel.shared().getLevel());
        // Recording the high score completes the last mission. The hero rises from level 1 to 2,
        // and the next list (coins, relic, score) replaces the rows.
        HightScore.setHightScore(10);

        Assert.Equal(2, HeroLevel.shared().getLevel());
        Engine.Frame();
        var rows = Rows(ui);
        Assert.Equal(3, rows.Length);
        // The first row shows the localized collectCoins text with :target filled by 3.
        Assert.Equal(Localization.instance.Get("collectCoins").Replace(":target", "3"), rows[0].description.text);
        Assert.False(rows[0].checkbox.isChecked);
        Assert.True(banner.activeSelf);
        Assert.Same(fx.levelup, fx.source.lastPlayed);
        // The banner shown with the level-up sound is hidden again within 2.1 seconds.
        Engine.Run(2.1f);
        Assert.False(banner.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MenuProgressTheBannerShowsMissionProgressAtEachThirdAndOnCompletion()
    {
        Missions(new[] { P(MissionItem.reachScore, 9), P(MissionItem.collectCoins, 5), P(MissionItem.KeepAliveRelic, 60) });
        var top = Add<UITopNotifier>("top");
        top.title = On<UILabel>("title", top.gameObject);
        top.progress = Bar(top.gameObject);
        top.handler3D = Go("3d", top.gameObject).transform;
        top.bg = top.handler3D.gameObject;
        top.panel = Add<UIPanel>("panel", top.gameObject);
        top.completed = On<UIWidget>("done", top.gameObject).gameObject;
        (top.tscale = top.completed.AddComponent<TweenScale>()).enabled = false;
        (top.tAlpha = top.completed.AddComponent<TweenAlpha>()).enabled = false;
        top.showPos = new Vector3(0, -50, 0);
        top.gameObject.SetActive(true);
        On<MissionNotifierController>("notifier");
        Engine.Frame();

        // Three of 9 is the first third, so the banner shows the reachScore mission at 1/3
        // progress.
        LevelProgression.points = 3;
        Assert.True(top.panel.gameObject.activeSelf);
        Assert.Equal(Localization.instance.Get("reachScore").Replace(":target", "9"), top.title.text);
        Assert.Equal(1 / 3f, top.progress.value, 3);
        // The banner hides within 6.1 seconds. Four of 9 falls short of the next third, which
        // would be 6, so it stays hidden.
        Engine.Run(6.1f);
        Assert.False(top.panel.gameObject.activeSelf);
        LevelProgression.points = 4;
        Assert.False(top.panel.gameObject.activeSelf);
        // Nine of 9 completes the mission: after 1.5 seconds the panel rests at showPos with the
        // done mark and a full bar.
        LevelProgression.points = 9;
        Assert.True(top.panel.gameObject.activeSelf);
        Engine.Run(1.5f);
        Assert.Equal(top.showPos, top.panel.transform.localPosition);
        Assert.True(top.completed.activeSelf);
        Assert.Equal(1f, top.progress.sprite.relativeSize.x);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MenuProgressSkippingAMissionAsksThenSpendsTheCoinsAndCompletesIt()
    {
        Missions(Set(10));
        var ui = MissionPanel();
        var modal = Modal();
        // Two hundred fifty coins cover the 200 coin skip price shown in the dialog, leaving 50.
        Money.Shared().addMoney(250, true);
        // Row 1 is the reach-score-in-one-game mission.
        var skip = Rows(ui)[1].GetComponentInChildren<UIForceUnlockMission>();

        skip.gameObject.SendMessage("OnClick");
        Assert.True(modal.panel.activeSelf);
        Assert.Equal(Localization.instance.Get("skipMission").Replace(":coins", "200"), modal.message.text);
        // Confirming spends the coins, checks the row, hides the skip button and sets the label's
        // relative offset to 0.85.
        modal.gameObject.SendMessage("onYes");

        Assert.False(modal.panel.activeSelf);
        Assert.Equal(50, Money.Shared().getFortune());
        Assert.True(Rows(ui)[1].checkbox.isChecked);
        Assert.False(skip.button.activeSelf);
        Assert.Equal(0.85f, skip.mainLabel.realitveOffsetX);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// A virtual stick anchored at horizontal position x with a surface of (0.5, 1), parented under
    /// a UIHandler with the given id.
    /// </summary>
    static VPadSticky Pad(UIHandler.ID id, float x)
    {
        var pad = Add<VPadSticky>("pad");
        pad.back = new GameObject("back").transform;
        pad.front = new GameObject("front").transform;
        pad.anchor = new Vector2(x, 0);
        pad.surface = new Vector2(0.5f, 1);
        pad.gameObject.SetActive(true);
        pad.transform.parent = Handler<UIWidget>(id).transform;
        return pad;
    }

    /// <summary>
    /// A one-finger swipe at x: the touch begins at y 100 and moves to y 150, one frame each, then
    /// the touches are cleared.
    /// </summary>
    static void Drag(float x)
    {
        Input.SetTouches(new Touch { position = new Vector2(x, 100), phase = TouchPhase.Began });
        Engine.Frame();
        Input.SetTouches(new Touch { position = new Vector2(x, 150), phase = TouchPhase.Moved });
        Engine.Frame();
        Input.SetTouches();
    }

    [Fact]
    public void MenuProgressTheTutorialAdvancesOnStickInputAndTheRelicDefence()
    {
        World();
        // A first run: nothing unlocked (World sets every level to 0); box prefabs for the bonus and weapon lists.
        foreach (var b in progression.weaponBox) PlayerLevel.setWeapon(b.type, -1);
        var types = new[] { WeaponType.rifle, WeaponType.gun };
        // Rifle and gun boxes, kept inactive, serve as the bonus list entries and as the shop's
        // weapon types.
        var boxes = types.Select(t => { var g = BoxAt(t, Vector3.zero).gameObject; g.SetActive(false); return g; }).ToArray();
        var nav = Pages();
        On<EndGameHandler>("end");
        On<Gesture>("gesture");
        var spawner = Add<PopingSteps>("spawner");
        var be = new PopingBeginEnd { Begin = 1, end = 1 };
        (spawner.interval, spawner.burst) = (new PopingInterval(), new PopingBurst { elements = be, groups = be, corner = be, groupsPause = be, pause = be, maxWaiting = be });
        var root = spawner.gameObject.AddComponent<PopingRoot>();
        (root.height, root.cicleLevel) = (1.1f, 1);
        root.items = new[] { new PopingItemGroup { visibilityRang = new percentRang { end = 1 }, propbability = 1, items = new[] { new PopingItem { source = enemies, propbability = 1 } } } };
        var ground = Add<SpwanSurface>("ground");
        (ground.mesh, ground.popingSports) = (new Mesh(), new[] { 20, 20, 20 }.Select(z => Child(ground.gameObject, "spot", z).transform).ToArray());
        ground.gameObject.SetActive(true);
        spawner.gameObject.SetActive(true);
        var bonus = Add<BonusBoxSpawn>("bonus");
        bonus.bonusList = On<GameObjectList>("bonusList").gameObject;
        bonus.bonusList.GetComponent<GameObjectList>().items = boxes;
        bonus.gameObject.SetActive(true);
        On<WeaponList>("weapons").source = bonus.bonusList;
        var row = Add<ItemUI>("row");
        var r = row.gameObject;
        row.itemName = row.itemDescription = row.price = On<UILabel>("text", r);
        (row.background, row.stretch, row.lockGo) = (r.AddComponent<UISprite>(), r.AddComponent<UIStretch>(), Go("lock", r));
        (row.slider = r.AddComponent<ProgressChunck>()).elements = new UISlicedSprite[0];
        var buy = Add<UpgradeItem>("buy", r);
        (buy.item, row.upgradeButton) = (row, buy.gameObject);
        var list = Add<LoadItemOnChilde>("shopList");
        (list.source, list.type, list.grid) = (r, types, list.gameObject.AddComponent<UIGrid>());
        list.gameObject.SetActive(true);
        var spot = Add<TutoTriggerEvents>("catch");
        (spot.type, spot.option) = (TutoTriggerEvents.Type.weaponCatch, Child(spot.gameObject, "spot", 4).transform);
        spot.gameObject.AddComponent<SphereCollider>();
        spot.transform.position = new Vector3(0, 1.1f, 4);
        spot.gameObject.SetActive(true);
        var relic = Add<GPRelic>("relic");
        relic.gameObject.AddComponent<Healt>();
        (relic.fog = new GameObject("fog")).AddComponent<ParticleSystem>();
        // The relic component starts disabled. The tutorial sets healt.imortal above 0 at its
        // start and back to 0 once it reaches the ready step.
        relic.enabled = false;
        relic.gameObject.SetActive(true);
        var trigger = Add<TutoTriggerEvents>("relicTrigger");
        trigger.gameObject.AddComponent<SphereCollider>();
        trigger.gameObject.SetActive(true);
        var light = Add<Hightlighter>("highlight");
        (light.ts = light.gameObject.AddComponent<TweenScale>()).enabled = false;
        light.spin = light.gameObject.AddComponent<AkSpin>();
        light.render = new GameObject("render");
        light.gameObject.SetActive(true);
        var shop = Handler<TweenScale>(UIHandler.ID.shop);
        shop.enabled = false;
        var tuto = Tutorial();
        tuto.right = Pad(UIHandler.ID.RedStick, 0.5f);
        tuto.left = Pad(UIHandler.ID.BlueStick, 0);
        tuto.arrowGameObject = Go("arrow", null, false);
        tuto.gameObject.SetActive(true);
        // First step: fire stick, with the right arrow shown and the left stick hidden.
        Engine.Frame();
        var v = tuto.view;
        Assert.Equal(Localization.instance.Get("tutoFireController"), v.message.text);
        Assert.True(v.arrowRight.gameObject.activeSelf);
        Assert.False(tuto.left.gameObject.activeInHierarchy);
        Assert.True(relic.healt.imortal > 0);

        // A swipe at x 900 finishes the fire step within 1.6 seconds, and the move step then shows
        // the left arrow and the left stick.
        Drag(900);
        Engine.Run(1.6f);
        Assert.Equal(Localization.instance.Get("tutoMoveController"), v.message.text);
        Assert.True(v.arrowLeft.gameObject.activeSelf);
        Assert.True(tuto.left.gameObject.activeInHierarchy);

        // A swipe at x 100 leads to the protect step, which moves the highlighter under the relic
        // trigger and shows it.
        Drag(100);
        Engine.Run(1.6f);
        Assert.Equal(Localization.instance.Get("tutoProtectTower"), v.message.text);
        Assert.Same(trigger.transform, light.transform.parent);
        Assert.True(light.render.activeSelf);

        // The first enemy dies before the others spawn: all three still come, and their deaths end the step.
        Engine.Run(1);
        Object.FindObjectsOfType<ELEnemise>().Single().die(WeaponType.gun);
        Engine.Run(2.1f);
        foreach (var e in Object.FindObjectsOfType<ELEnemise>()) e.die(WeaponType.gun);
        Assert.Equal(Localization.instance.Get("tutoUnlockWeapon"), v.message.text);
        Assert.False(light.render.activeSelf);
        Assert.True(shop.enabled && shop.gameObject.activeInHierarchy);
        Assert.False(tuto.right.gameObject.activeInHierarchy);

        var hero = Hero(new Vector3(0, 1.1f, 0));
        bonus.player = hero.transform;
        shop.gameObject.AddComponent<Navigation>().page = NavigationPage.shop;
        // Opening the shop moves to weapon selection and brings the balance to 100, exactly the
        // price of the gun in the shop's only row.
        shop.gameObject.SendMessage("OnClick");
        Engine.Frame();
        Assert.Equal(Localization.instance.Get("tutoSelectWeapon"), v.message.text);
        Assert.Equal(100, Money.Shared().getFortune());
        var rows = list.GetComponentsInChildren<ItemUI>();
        Assert.Equal((WeaponType.gun, "100"), (rows.Single().type, rows[0].price.text));
        // Buying sets the gun to level 0, spends the 100 coins and returns to the ingame page; the
        // shop list then holds both weapon types.
        rows[0].upgradeButton.SendMessage("OnClick");
        Assert.Equal((0, 0, NavigationPage.ingame, 2), (PlayerLevel.getWeapon(WeaponType.gun), Money.Shared().getFortune(), nav.currentItem.page, list.GetComponentsInChildren<ItemUI>().Length));
        Assert.False(shop.gameObject.activeInHierarchy);
        Engine.Run(0.6f);
        Assert.Equal(Localization.instance.Get("tutoExploreShip"), v.message.text);
        Assert.True(tuto.arrowGameObject.activeSelf);

        // Holds a drag on the left side until the hero has a weapon, which clears the arrow and
        // stores __needTuto as false.
        Hold(200, 300, 200, 400);
        Assert.True(Engine.RunUntil(() => WeaponGroup.Shared().haveWeapon(), 3));
        Release(200, 400);
        Assert.False(tuto.arrowGameObject.activeSelf);
        Assert.False(KeyValueStorage.shared().getBool("__needTuto"));
        // Aims the right-side hold along the ground-plane direction to the first enemy, scaled by
        // 5, then waits for __needTuto to be stored true and for the ready step about seven
        // seconds later.
        var d = Object.FindObjectsOfType<ELEnemise>()[0].transform.position - hero.transform.position;
        Hold(700, 300, 700 + d.x * 5, 300 + d.z * 5);
        Assert.True(Engine.RunUntil(() => KeyValueStorage.shared().getBool("__needTuto"), 3));
        Engine.Run(7.1f);
        Assert.Equal(Localization.instance.Get("tutoReady"), v.message.text);
        Assert.True(tuto.right.gameObject.activeInHierarchy);
        Assert.Equal(0, relic.healt.imortal);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MenuProgressOneTimeHintsShowUntilTheirFlagIsStored()
    {
        KeyValueStorage.shared().setBool("__needTuto", true);
        var nav = Pages();
        var tuto = Tutorial();
        tuto.gameObject.SetActive(true);
        var v = tuto.view;
        Engine.Frame();
        Assert.False(v.panel.activeSelf);

        // Entering the leveling page shows its hint with a button. Clicking the button stores
        // _tuto_leveling, so a later visit shows nothing.
        nav.replace(NavigationPage.leveling);
        Assert.Equal(Localization.instance.Get("tutoLeveling"), v.message.text);
        Assert.True(v.panel.activeSelf && v.button.activeSelf);
        v.gameObject.SendMessage("buttonClick");
        Assert.False(v.panel.activeSelf);
        Assert.True(KeyValueStorage.shared().getBool("_tuto_leveling"));
        nav.replace(NavigationPage.ingame);
        nav.replace(NavigationPage.leveling);
        Assert.False(v.panel.activeSelf);

        var rocket = Add<WeaponBox>("rocket");
        rocket.type = WeaponType.rocket;
        // The rocket hint is still up at 3.9 seconds and gone by 4.1, when _tuto_rocket is stored;
        // a second notify then shows nothing.
        rocket.notify();
        Assert.Equal(Localization.instance.Get("tutoEvRocketLauncher"), v.message.text);
        Engine.Run(3.9f);
        Assert.True(v.panel.activeSelf);
        Assert.False(KeyValueStorage.shared().getBool("_tuto_rocket"));
        Engine.Run(0.2f);
        Assert.False(v.panel.activeSelf);
        Assert.True(KeyValueStorage.shared().getBool("_tuto_rocket"));
        rocket.notify();
        Assert.False(v.panel.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MenuProgressTipsShowARandomTipOnceActivatedAndHideOnPanelChange()
    {
        var nav = Pages();
        var info = Add<UIInfoVIew>("info");
        info.text = On<UILabel>("text", info.gameObject);
        info.panel = Go("panel", info.gameObject, false);
        info.box = Go("box", info.gameObject);
        info.gameObject.SetActive(true);
        var keys = new[] { "tip1", "tip2", "tip3" };
        void Tip(float delay) { var t = Add<Tips>("tips"); t.dicoKeys = keys; t.delay = delay; t.gameObject.SetActive(true); }
        // Before Tips.activeTips is called, a tip doesn't show even after its delay.
        Tip(2);
        Engine.Run(2.5f);
        Assert.False(info.panel.activeSelf);

        Tips.activeTips();
        Tip(2);
        Engine.Run(2.5f);
        Assert.True(info.panel.activeSelf);
        Assert.Contains(info.text.text, keys.Select(Localization.instance.Get));
        // Switching to another page hides the tip.
        nav.replace(NavigationPage.pause);
        Assert.False(info.panel.activeSelf);
        Engine.Run(2);
        // With a zero delay the tip is up after 7 seconds and gone 2.1 seconds later.
        Tip(0);
        Engine.Run(7);
        Assert.True(info.panel.activeSelf);
        Engine.Run(2.1f);
        Assert.False(info.panel.activeSelf);
    }

    [Fact]
    public void MenuProgressLayoutAndEffectsFitTheirWidgetsAndRunWhilePaused()
    {
        var fx = Sounds();
        // The time scale stays 0 for the whole test, so each effect reaches its end state only if
        // it runs on unscaled time.
        Time.timeScale = 0;
        var pop = Add<UIScale>("pop");
        pop.endScale = new Vector3(2, 2, 2);
        pop.duration = 1;
        var grid = Add<UIGridDynamic>("grid");
        (grid.refSize = Go("ref").transform).localScale = new Vector3(300, 1, 1);
        for (int i = 0; i < 3; i++) Go("cell" + i, grid.gameObject);
        var fit = Add<UITextFit>("fit");
        (fit.fitWith = Go("box").transform).localScale = new Vector3(200, 100, 1);
        fit.padding = 10;
        (fit.text = On<UILabel>("label")).transform.localScale = new Vector3(20, 20, 1);
        foreach (var c in new Component[] { pop, grid, fit }) c.gameObject.SetActive(true);
        Engine.Run(1.1f);

        Assert.Equal(new Vector3(2, 2, 2), pop.transform.localScale);
        var cell = grid.transform.GetChild(2);
        // Three cells across a reference 300 wide: cell width 300/3 − 10 − 10/3 ≈ 86.67 and step
        // 300/3 − 10/3 ≈ 96.67, so the third cell sits at 2 × 96.67 ≈ 193.33.
        Assert.Equal(300 / 3f - 10 - 10 / 3f, cell.localScale.x, 3);
        Assert.Equal(2 * (300 / 3f - 10 / 3f), cell.localPosition.x, 3);
        // A box 200 wide less padding of 10 on each side gives a line width of 180; a height of
        // 100 less 2 × 10 padding, over text 20 high, gives 4 lines.
        Assert.Equal(180, fit.text.lineWidth);
        Assert.Equal(4, fit.text.maxLineCount);
        On<UIClickFxSound>("button").gameObject.SendMessage("OnClick");
        Assert.Same(fx.buttonPress, fx.source.lastPlayed);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Checks the file's fixed 8-byte signature and returns the big-endian 32-bit values at offsets
    /// 16 and 20 as the image size.
    /// </summary>
    static (int, int) PngSize(string file)
    {
        var b = File.ReadAllBytes(file);
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, b.Take(8));
        int At(int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
        return (At(16), At(20));
    }

    [Fact]
    public void MenuProgressDeveloperToolsHideTheUiAndSavePngScreenshots()
    {
        // The working directory moves into a temp data folder where one screenshot lands. The
        // other lands in the shared screenshot folder, so that folder's files are listed first to
        // pick out the new one.
        var dir = Directory.CreateTempSubdirectory().FullName;
        var cwd = Directory.GetCurrentDirectory();
        var shots = new DirectoryInfo("/tmp/super.defender");
        var before = shots.Exists ? shots.GetFiles().Select(f => f.Name).ToArray() : new string[0];
        Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(dir, "data")).FullName);
        try
        {
            var hud = On<UIPanel>("hud");
            var dev = Add<DisableUI>("dev");
            dev.pannel = new[] { hud };
            dev.gameObject.AddComponent<TakeScreenshot>().dd = dev;
            dev.gameObject.AddComponent<ScreenShot>();
            dev.gameObject.AddComponent<UIFPSCounter>().fpsLabel = On<UILabel>("fps");
            dev.gameObject.SetActive(true);
            Engine.Run(0.3f);
            // After 0.3 simulated seconds, the counter shows 50 with two decimals.
            Assert.Equal(50f.ToString("f2"), dev.GetComponent<UIFPSCounter>().fpsLabel.text);
            Missions(Set(100));
            progression = On<LevelProgression>("progression");
            for (int i = 0; i < 3; i++) progression.incrementPoints();
            dev.gameObject.AddComponent<ScreenDebug>();
            Engine.Frame();
            // ScreenDebug draws the progression's 3 points in a 100 × 100 field at (10, 10).
            Assert.Equal(("points: 3", new Rect(10, 10, 100, 100)), (GUI.textFieldText, GUI.textFieldPosition));
            // The c and k keys give two screenshots: one of 521 × 212 in the working directory,
            // the other twice that size in the shared folder.
            Input.PressKey("c");
            Input.PressKey("k");
            Engine.Run(0.1f);
            Assert.Equal((521, 212), PngSize(Path.Combine(dir, "testscreen-0.png")));
            var shot = shots.GetFiles("*.png").Single(f => !before.Contains(f.Name));
            Assert.Equal((521 * 2, 212 * 2), PngSize(shot.FullName));
            shot.Delete();
            Assert.Equal(1, hud.alpha);
            // Three simultaneous touches held for one frame and then released bring the dev
            // panel's alpha from 1 to 0.
            Input.SetTouches(new Touch(), new Touch { fingerId = 1 }, new Touch { fingerId = 2 });
            Engine.Frame();
            Input.SetTouches();
            Engine.Frame();
            Assert.Equal(0, hud.alpha);

            // Submesh 1 holds triangle 2, 3, 4 of five vertices. getMesh keeps only that group's
            // vertices, renumbered 0, 1, 2, and getTexture comes from the second material.
            var mesh = new Mesh { vertices = new Vector3[5], uv = new Vector2[5], normals = new Vector3[5] };
            mesh.subMeshCount = 2;
            mesh.SetTriangles(new[] { 2, 3, 4 }, 1);
            var group = Add<AkBatchingGroup>("group");
            group.groupIndex = 1;
            group.gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
            var tex = new Texture2D(4, 4);
            group.gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(), new Material { mainTexture = tex } };
            Assert.Equal(new[] { 0, 1, 2 }, group.getMesh().triangles);
            Assert.Same(tex, group.getTexture());
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
            (Screen.width, Screen.height) = (960, 640);
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void MenuProgressMissionKindsCountKeepAndResetProgressByTheirRules()
    {
        var root = Missions(new[] { P(MissionItem.collectCoins, 4), P(MissionItem.collectionCoinsInOneGame, 4), P(MissionItem.upgradeLevel, 3) });
        var items = new System.Collections.Generic.List<MissionRoot.ItemBase>();
        root.eachItem(items.Add);
        var (total, once, up) = ((MissionRoot.ItemIterator)items[0], (MissionRoot.ItemIteratorOnce)items[1], (MissionRoot.ItemCompareUp)items[2]);
        int changes = 0;
        MissionRoot.onMissionChange += _ => changes++;
        // Reads a mission's stored progress, with −1 meaning nothing stored; keys name list 0 and
        // the mission kind.
        int Saved(string kind) => KeyValueStorage.shared().getInt("mission_item_l_0_" + kind, -1);

        root.inc(MissionItem.collectCoins, 2);
        root.inc(MissionItem.collectionCoinsInOneGame, 2);
        up.compare(2);
        // The three updates raise only two change events.
        Assert.Equal(2, changes);
        // Pausing the app stores only the running total; the one-game count and the compared value
        // are not saved while unfinished.
        Engine.SendApplicationPause(true);
        Assert.Equal((2, -1, -1), (Saved("collectCoins"), Saved("collectionCoinsInOneGame"), Saved("upgradeLevel")));
        // Reset keeps the total at 2 of 4 (0.5), while the one-game and compare missions drop to
        // 0.
        root.reset();
        Assert.Equal((0.5f, 0f, 0f), (total.completedPercent, once.completedPercent, up.completedPercent));

        // Completing the other two (4 of 4, 3 of 3) brings changes to 4. Both stay completed
        // through reset, and their values are stored.
        once.inc(4);
        up.compare(3);
        Assert.Equal(4, changes);
        root.reset();
        Assert.True(once.isCompleted() && up.isCompleted());
        Assert.Equal((4, 3), (Saved("collectionCoinsInOneGame"), Saved("upgradeLevel")));
        // A completed mission ignores further increments: its stored value and the change count
        // stay the same. The hero stays at level 1 because the coin total is unfinished.
        once.inc(1);
        Assert.Equal((4, 4), (Saved("collectionCoinsInOneGame"), changes));
        Assert.Equal(1, HeroLevel.shared().getLevel());
    }

    [Fact]
    public void MenuProgressAWeaponLevelSetBeforeAnyReadIsKeptStoredAndAnnounced()
    {
        var heard = -1;
        PlayerLevel.evOnUpgrade += (level, type) => heard = level;
        // Setting the level before any read stores it under the weapon's name and raises
        // evOnUpgrade with the new level.
        PlayerLevel.setWeapon(WeaponType.gun, 2);
        Assert.Equal((2, 2, 2), (PlayerLevel.getWeapon(WeaponType.gun), KeyValueStorage.shared().getInt("gun"), heard));
    }
}
