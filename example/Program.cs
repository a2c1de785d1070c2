// The start: does Unity's part as host (builds the scenes with the game's components, runs frames, sends input).
using System;
using System.Collections.Generic;
using System.IO;
using Prime31;
using UnityEngine;

/// <summary>
/// Its static fields carry state across level loads. BuildGame resets the fingers and counts loads,
/// and PlayFrame and Status read the rest.
/// </summary>
public static class Program
{
    /// <summary>
    /// A layer mask with only the enemies layer bit set. TargetHelper and the gun use it, so they
    /// see only robots.
    /// </summary>
    const int EnemyMask = 1 << Layer.enemies;
    /// <summary>
    /// The screen-pixel centres of the two virtual sticks. Each finger goes down at one of these
    /// points and is dragged 80 px away from it.
    /// </summary>
    static readonly Vector2 moveCenter = new Vector2(240, 320), fireCenter = new Vector2(720, 320);
    /// <summary>
    /// Counts BuildGame calls. Main waits for 2 because the first build reloads the level after its
    /// warm-up.
    /// </summary>
    static int loads;
    /// <summary>
    /// Holds the previous frame's EndGameHandler.endGame, so the relic-falls line prints only when
    /// the flag turns from false to true.
    /// </summary>
    static bool relicFell;
    /// <summary>
    /// The real time at which the next status line is due. It starts at 0, so the first PlayFrame
    /// prints one at once.
    /// </summary>
    static float nextLine;
    /// <summary>
    /// Set by BuildGame to the HUD's points and coins labels, and replaced on every rebuild, so
    /// Status reads the current scene's labels.
    /// </summary>
    static UILabel pointsLabel, coinsLabel;
    /// <summary>
    /// Records, per finger id (0 move, 1 fire), whether that finger is touching. Stick uses it to
    /// choose between Began, Moved and Ended.
    /// </summary>
    static readonly bool[] fingerDown = new bool[2];

    public static void Main()
    {
        // Prefs go to a file in the temp folder, and DeleteAll empties it, so every run starts
        // with default values for keys such as my_hs.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "example-game.prefs");
        PlayerPrefs.DeleteAll();
        Physics.gravity = Vector3.zero; // the scene has no floor
        Engine.RegisterLevel(0, () => new GameObject("Loader").AddComponent<LoadLevel>()); // loads level 1 in its Start
        // BuildGame runs each time level 1 loads, including the reload, and builds a fresh scene
        // each time.
        Engine.RegisterLevel(1, BuildGame);
        NavigationList.onPanelOpen += item => Say("page opened: " + item.page);

        // BuildGame runs once for the loader's load and once for the reload, so loads reaching 2
        // marks the playable build.
        Application.LoadLevel(0);
        // The game's first load warms up for 3 s (time stopped), then AkMonoEvent reloads the level.
        Engine.RunUntil(() => loads == 2, 10);
        // Half a second of frames lets the menu's components start before the time scale is
        // logged.
        Engine.Run(0.5f);
        Say("main menu shown, time scale " + Time.timeScale);

        // The Facebook and score-server steps run only when HTTP_PROXY is set.
        bool server = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("HTTP_PROXY"));
        if (server)
        {
            // The player taps the options' Facebook button (NGUI's UIButtonMessage calls switchFacebookState).
            GameObject.Find("FacebookButton").SendMessage("switchFacebookState");
            Engine.Run(0.5f);
            // GetComponent<UILabel> finds the same label that BuildGame gave OptionController as
            // facebookOnOffLbl.
            Say("Facebook: " + UIFullScreenMessage.Shared().messageLabel.text + " (button label: "
                + GameObject.Find("FacebookButton").GetComponent<UILabel>().text + ")");
            GameObject.Find("FullScreenMessage").SendMessage("hide"); // its OK button
        }
        else Say("no HTTP_PROXY: playing offline, the high score stays on this device");

        // PlayButton's Navigation component targets NavigationPage.ingame, the page whose source
        // is the Hud object.
        GameObject.Find("PlayButton").SendMessage("OnClick");
        Engine.Frame();
        string missions = "missions:";
        // eachItem visits each current mission, and every description is appended in brackets to
        // one line.
        MissionRoot.Shared().eachItem(m => missions += " [" + m.getDescription() + "]");
        Say(missions);

        // The round: the player's fingers every frame and a status line every 2 s, until the score page has counted up.
        if (!Engine.RunUntil(PlayFrame, 1500)) { Say("the round did not end"); Environment.Exit(1); }
        // RunUntil succeeded only after PlayFrame saw the score panel as the current page, so
        // GetComponent finds its controller here.
        ScorePanelController score = NavigationList.Shared().current.GetComponent<ScorePanelController>();
        Say("score page: " + score.score.text + " points, new high score badge " + (score.hightScore.activeSelf ? "shown" : "hidden")
            + ", stored high score my_hs = " + KeyValueStorage.shared().getInt("my_hs"));

        if (server)
        {
            Engine.Run(2); // ScorePanelController.syncHightScore: leaderboard/me/, then leaderboard/new-score
            AkUser me = null;
            // A separate answered flag is needed because a null user is itself a valid answer.
            // RunUntil gives up after 10 s.
            bool answered = false;
            AkWebServiceRequest.getMyScore(u => { me = u; answered = true; });
            Engine.RunUntil(() => answered, 10);
            // my_hs is logged again to show whether the sync changed the stored high score.
            Say((me != null ? "score server: " + me.username + " has high score " + me.score : "score server: no answer")
                + "; my_hs after the sync = " + KeyValueStorage.shared().getInt("my_hs"));
        }
        // Engine.Exceptions collects script exceptions, and the count is reported only when there
        // are any.
        if (Engine.Exceptions.Count > 0) Say(Engine.Exceptions.Count + " script exceptions (see above)");
    }

    /// <summary>
    /// RunUntil calls this each frame as its stop condition. It sets the frame's touches and logs,
    /// and it returns true once the score panel shows its Next object.
    /// </summary>
    static bool PlayFrame()
    {
        Input.SetTouches(PlayerTouches());
        // Assigning relicFell after the check means the message prints once per change from false
        // to true.
        if (!relicFell && EndGameHandler.shared().endGame) Say("the fixit countdown ended: the relic falls (GPRelic.endGame)");
        relicFell = EndGameHandler.shared().endGame;
        // Uses real time, so status lines keep coming while game time is stopped on a paused page.
        if (Time.realtimeSinceStartup >= nextLine) { nextLine = Time.realtimeSinceStartup + 2; Say(Status()); }
        GameObject page = NavigationList.Shared().current;
        // Unity's implicit bool makes a null or destroyed page, or a missing component, count as
        // false.
        return page && page.GetComponent<ScorePanelController>() && page.GetComponent<ScorePanelController>().next.activeSelf;
    }

    static void Say(string line)
    {
        // The time is padded to 7 characters, so 12.5 s prints as "  12.50".
        Console.WriteLine("[" + Time.realtimeSinceStartup.ToString("0.00").PadLeft(7) + "s] " + line);
    }

    /// <summary>
    /// Format index 12, the hero level, is the last argument even though it appears early in the
    /// text. The relic life is rounded, so 37.4 shows as " 37".
    /// </summary>
    static string Status()
    {
        // Only x and z are shown, because the game plays on the ground plane.
        Vector3 h = CTHero.Shared().tr.position;
        Healt relic = GPRelic.Shared().getHealt();
        string missions = "";
        // Progress is clamped to 1 and floored, so 1.3 shows 100% and 0.456 shows 45%.
        MissionRoot.Shared().eachItem(m => missions += " " + Mathf.FloorToInt(Mathf.Min(1, m.completedPercent) * 100) + "%");
        return string.Format("game {0,5:0.0}s {1,-12} hero L{12} ({2,5:0.0},{3,5:0.0}) {4} | enemies {5,2} level {6}"
            + " | relic {7,3:0}/{8:0} | points {9} coins {10} | missions{11}",
            Time.time, NavigationList.Shared().currentItem.page, h.x, h.z, WeaponGroup.Shared().getWeapon().getWeaponType(),
            ELEnemise.numberOfEnemiseActive, EnemiseLevel.shared().getLevel(), relic.life, relic.getMaxLife(),
            pointsLabel.text, coinsLabel.text, missions, HeroLevel.shared().getLevel());
    }

    // The player: the fire stick aims at the nearest robot, the move stick walks to the nearest coin or back to the relic.
    static Touch[] PlayerTouches()
    {
        List<Touch> touches = new List<Touch>();
        // While time is stopped, or while there is no hero, no touches are sent and fingerDown
        // keeps its state.
        if (Time.timeScale == 0 || !CTHero.Shared()) return touches.ToArray();
        Vector3 hero = CTHero.Shared().tr.position, relic = GPRelic.Shared().tr.position;
        Vector3? aim = null, walk = null;
        // Comparing squared distances avoids a square root. Only robots within 25 units can be
        // aimed at.
        float best = 25 * 25;
        foreach (ELEnemise e in UnityEngine.Object.FindObjectsOfType<ELEnemise>())
            if (e.GetComponent<CapsuleCollider>().enabled && (e.transform.position - hero).sqrMagnitude < best)
                best = (aim = e.transform.position - hero).Value.sqrMagnitude;
        // The radius is reset so coins are searched within the same 25 units.
        best = 25 * 25;
        foreach (Coin c in UnityEngine.Object.FindObjectsOfType<Coin>())
            if ((c.tr.position - hero).sqrMagnitude < best)
                best = (walk = c.tr.position - hero).Value.sqrMagnitude;
        // With no coin in range the hero walks back toward the relic. Within 5 units of it, walk
        // stays null and the move finger lifts.
        if (walk == null && (relic - hero).magnitude > 5) walk = relic - hero;
        Stick(touches, 0, moveCenter, walk);
        Stick(touches, 1, fireCenter, aim);
        return touches.ToArray();
    }

    // A finger on a pad: down at the pad's centre, then dragged 80 px toward dir (screen x/y = world x/z), lifted without dir.
    static void Stick(List<Touch> touches, int finger, Vector2 center, Vector3? dir)
    {
        // A finger that is already up with no direction sends nothing.
        if (dir == null && !fingerDown[finger]) return;
        // The touch starts at the pad centre. deltaTime is one engine frame step.
        Touch t = new Touch { fingerId = finger, position = center, deltaTime = Engine.FrameStep };
        if (dir == null) t.phase = TouchPhase.Ended;
        else if (!fingerDown[finger]) t.phase = TouchPhase.Began;
        else
        {
            // For example, dir (3,0,4) normalizes to (0.6,0,0.8), giving an offset of (48,0,64).
            // The touch then lands at moveCenter + (48,64), which is (288,384).
            Vector3 d = dir.Value.normalized * 80;
            t.position = center + new Vector2(d.x, d.z);
            t.phase = TouchPhase.Moved;
        }
        // A new direction first produces Began at the centre, so the drag starts one frame later.
        fingerDown[finger] = dir != null;
        touches.Add(t);
    }

    // Level 1, the scene Unity would load: menu and round together, services first so that all below find them awake.
    static void BuildGame()
    {
        // The pre-increment makes the first build print load 1.
        Say("level " + Application.loadedLevel + " built (load " + ++loads + ")");
        // A rebuilt scene starts with both fingers up, so the next touch is a Began.
        fingerDown[0] = fingerDown[1] = false;
        // The root stays inactive while the scene is wired. Components therefore do not Awake
        // until SetActive at the end, after every Add lambda has set its fields.
        GameObject level = Off(Go("Level", null));

        GameObject game = Go("Game", level);
        // Plain adds these components with default field values.
        Plain(game, typeof(AkExternalCoroutine), typeof(AkMonoEvent), typeof(SceneEvents), typeof(EndGameHandler));
        Add<Config>(game, c => c.loginFacebookCoinsReward = 100);
        Add<AkInApp>(game, a => a.products = new AkInApp.Product[0]);
        Add<NonConsumableProduct>(game);
        Add<LevelProgression>(game, l =>
        {
            // Box arguments are damage, interval and speed, applied to every level. The gun deals
            // 3 damage at speed 40. The relic-life box deals 0.
            l.weaponBox = new[] { Box(WeaponType.gun, 3, 3, 40), Box(WeaponType.relicMaxLife, 0, 1, 300) };
            // A single enemy type whose speed, life and attack each run from a start value to an
            // end value.
            l.enemise = new[] { new CFEnemise { type = EnemiseType.weakGun, speedStart = 4, speedEnd = 8, lifeStart = 3, lifeEnd = 20,
                localAttackDamageMin = 3, localAttackDamageMax = 10 } };
        });
        // Two mission lists, each with three missions, and each mission has its own target goal.
        Add<MissionRoot>(game, m => m.missionList = new[] { new MissionList { item = new[] {
            new MissionParam { type = MissionItem.killEnemieOfType, enemiseType = EnemiseType.weakGun, targetGoal = 15 },
            new MissionParam { type = MissionItem.collectCoins, targetGoal = 10 },
            new MissionParam { type = MissionItem.reachScoreInOneGame, targetGoal = 25 } } }, new MissionList { item = new[] {
            new MissionParam { type = MissionItem.killEnemieOfType, enemiseType = EnemiseType.weakGun, targetGoal = 50 },
            new MissionParam { type = MissionItem.collectCoins, targetGoal = 40 },
            new MissionParam { type = MissionItem.KeepAliveRelic, targetGoal = 120 } } } });
        AudioSource audio = Add<AudioSource>(game);
        // One AudioSource serves every sound slot and the soundtrack.
        Add<SoundFxBox>(game, s => s.source = s.alarmeSource = s.scoreSource = s.walkingSource = audio);
        Add<SoundtrackBox>(game, s => s.source = audio);
        Plain(game, typeof(ParticleSystem), typeof(BulletParticle));

        // NGUI: navigation, loading cover, full-screen message, menu, HUD, fixit and score panels.
        GameObject ui = Go("UI", level);
        UIRoot uiRoot = Add<UIRoot>(ui);
        NavigationList nav = Add<NavigationList>(ui);
        GameObject uiCam = Plain(Go("UICamera", ui), typeof(UICamera), typeof(Camera));
        // The full-screen message is later given this switcher.
        OverlapSwitcher switcher = Add<OverlapSwitcher>(uiCam, o => o.uiRoot = uiRoot);
        GameObject loading = Go("LoadingScreen", ui), logo = Go("Logo", loading);
        Add<LoadingScreenController>(loading, l => { l.panel = Add<UIPanel>(loading); l.background = Add<UISprite>(loading);
            l.backgroundStreach = Add<UIStretch>(loading); l.loading = Go("Spinner", loading);
            l.logoScale = Add<TweenScale>(logo); l.logoAlpha = Add<TweenAlpha>(logo); l.logoScaleMultiplier = 2; });
        // MessagePanel starts inactive. The message's panel, label and button live under it, while
        // UIFullScreenMessage sits on the separate FullScreenMessage object that Main finds by
        // name.
        GameObject box = Off(Go("MessagePanel", ui));
        Add<UIFullScreenMessage>(Go("FullScreenMessage", ui), m => { m.panel = Add<UIPanel>(box); m.messageLabel = Add<UILabel>(Go("Text", box));
            m.button = Go("OkButton", box); m.buttonMessageLabel = Add<UILabel>(m.button); m.buttonAnchor = Add<UIAnchor>(m.button);
            m.switcher = switcher; });

        GameObject menu = Go("MainMenu", ui);
        Add<TimePause>(menu, t => t.pause = true);
        Add<MainController>(menu);
        Add<Navigation>(Go("PlayButton", menu), n => n.page = NavigationPage.ingame);
        GameObject fb = Go("FacebookButton", menu);
        // The Facebook button's own UILabel is the on/off label. The UIGrid goes on the menu
        // object.
        Add<OptionController>(fb, o => { o.facebookOnOffLbl = Add<UILabel>(fb); o.gameCenter = Go("GameCenter", menu); o.grid = Add<UIGrid>(menu); });

        GameObject hud = Off(Go("Hud", ui));
        Add<ControllerSwitcher>(hud);
        // The labels are also kept in static fields so that Status can read them.
        Add<ScoreAndCoins>(hud, s => { s.score = pointsLabel = Add<UILabel>(Go("Points", hud));
            s.coins = coinsLabel = Add<UILabel>(Go("Coins", hud)); s.wrenches = Add<UILabel>(Go("Wrenches", hud)); });
        GameObject fixit = Off(Go("FixitPanel", ui));
        Add<TimePause>(fixit, t => t.pause = true);
        Add<UIFixit>(fixit, f => { f.timer = Add<UISprite>(Go("Timer", fixit)); f.amountNeedToUnlock = Add<UILabel>(Go("Need", fixit));
            f.timerDuration = 5; });
        GameObject scorePanel = Off(Go("ScorePanel", ui));
        Add<TimePause>(scorePanel, t => t.pause = true);
        // Next, the badge and the effect all start inactive. PlayFrame waits for Next to become
        // active.
        Add<ScorePanelController>(scorePanel, s => { s.score = Add<UILabel>(Go("Score", scorePanel)); s.next = Off(Go("Next", scorePanel));
            s.hightScore = Off(Plain(Go("HighScoreBadge", scorePanel), typeof(UISprite))); s.fxHightScore = Off(Go("HighScoreFx", scorePanel)); });
        nav.root = ui.transform;
        // Each page's source is an object built above. Menu and HUD use the enablable type, while
        // fixit and the score panel use the instance type.
        nav.items = new[] {
            Page(NavigationPage.main, menu, NavigationList.Item.Type.enablable),
            Page(NavigationPage.ingame, hud, NavigationList.Item.Type.enablable),
            Page(NavigationPage.fixit, fixit, NavigationList.Item.Type.instance),
            Page(NavigationPage.scoreCounter, scorePanel, NavigationList.Item.Type.instance) };
        // The starting page and item must match, because Status reads currentItem.page from the
        // first frame.
        nav.current = menu;
        nav.currentItem = nav.items[0];

        // The relic, the hero with a gun, the camera and the two sticks.
        GameObject relic = Go("Relic", level, 0, 0, 0, Layer.relic);
        Add<Healt>(relic);
        Add<PiloneFxController>(relic, p => { p.renderer = Add<MeshRenderer>(relic); p.lightBeam = new Material(); });
        // A trigger sphere of radius 2.5, centred 1 unit up.
        Add<SphereCollider>(relic, c => { c.isTrigger = true; c.radius = 2.5f; c.center = new Vector3(0, 1, 0); });
        Add<GPRelic>(relic, r => { r.fog = Plain(Go("Fog", relic), typeof(ParticleSystem)); r.tower = Go("Tower", relic);
            r.towerBreak = Off(Go("TowerBroken", relic)); r.explosion = Off(Go("Explosion", relic)); r.restoreFx = Off(Go("RestoreFx", relic)); });

        // The hero starts 4 units south of the relic. Its height of 1.1 matches the height used by
        // TargetHelper and PopingRoot.
        GameObject hero = Go("Hero", level, 0, 1.1f, -4, Layer.blob);
        Add<Rigidbody>(hero, r => r.drag = 2); // stops the hero once the stick is let go
        Plain(hero, typeof(CapsuleCollider));
        BasicMobile heroMove = Add<BasicMobile>(hero, b => { b.isMoving = true; b.speed = 15; });
        Add<PlayerAnimation>(hero, p => p.anim = Clips(hero, "idle", "run", "run_hand", "fired"));
        Plain(hero, typeof(StoneBuff), typeof(ESPlayer));
        // The aim line is 20 units long and hits only the enemies layer.
        Add<TargetHelper>(hero, t => { t.lineRender = Add<LineRenderer>(hero); t.length = 20; t.mask = EnemyMask; t.height = 1.1f; });
        WeaponGun gun = Add<WeaponGun>(hero, w => { w.poolName = ""; w.pOut = Go("Muzzle", hero, 0, 0, 0.6f).transform; w.gun = Go("Gun", hero);
            w.bulletLayerMask = EnemyMask; w.withHelper = true; w.hand = WeaponHand.one; });
        // The gun is the only weapon and also the default.
        WeaponGroup weapons = Add<WeaponGroup>(hero, g => { g.weapons = new WeaponsBase[] { gun }; g.defaultWeaponType = WeaponType.gun; });
        Add<CTHero>(hero, h => { h.gun = gun; h.speedTrail = Go("SpeedTrail", hero); h.levelup = Off(Go("LevelUp", hero));
            h.startParticle = Off(Go("StarFx", hero)); });

        // CameraMoving then keeps the camera at an offset of (0,12,-8) from the hero.
        GameObject cam = Go("MainCamera", level, 0, 12, -12);
        // This must be set before the arena is built, because SpwanSurface reads Camera.main.
        Camera.main = Add<Camera>(cam);
        Add<Animation>(cam, a => a.clip = new AnimationClip("relicFalls", 4));
        Add<CameraMoving>(cam, c => { c.mTarget = hero.transform; c.mReliatvePosition = new Vector3(0, 12, -8); c.pov = new CameraPOV[0]; });

        GameObject pads = Plain(Go("Controller", level), typeof(ControllerHandler), typeof(Gesture));
        // The anchor x values of 0 and 0.5 put the move pad on the left half of the screen and the
        // fire pad on the right half.
        VPadSticky move = Pad(pads, "MovePad", 0), fire = Pad(pads, "FirePad", 0.5f);
        Add<InputEvents>(pads, i => { i.mPadMoving = move; i.mPadProj = fire; i.mBlob = heroMove; i.mWeapon = weapons; });
        weapons.firePad = fire;

        // Spawning: the arena surface with four spots, a pool of robots, coins and effects, and the waves.
        GameObject arena = Go("Arena", level);
        Add<SpwanSurface>(arena, s =>
        {
            // A 30 by 30 square on the XZ plane, from -15 to 15. Triangles 0,1,2 and 0,2,3 cover
            // it.
            s.mesh = new Mesh { vertices = new[] { new Vector3(-15, 0, -15), new Vector3(-15, 0, 15), new Vector3(15, 0, 15), new Vector3(15, 0, -15) } };
            s.mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            s.cam = Camera.main;
            // Four spawn spots, each 14 units from the centre, just inside the square's edges.
            s.popingSports = new[] { Go("SpotE", arena, 14, 0, 0).transform, Go("SpotW", arena, -14, 0, 0).transform,
                Go("SpotN", arena, 0, 0, 14).transform, Go("SpotS", arena, 0, 0, -14).transform };
        });
        // An inactive template robot. RobotPool makes 12 copies of it.
        GameObject robot = Off(Go("Robot", level, 0, 0, 0, Layer.enemies));
        Plain(robot, typeof(Rigidbody), typeof(CapsuleCollider), typeof(Healt), typeof(BasicMobile));
        Add<PlayerAnimation>(robot, p => p.anim = Clips(robot, "idle", "run", "run_hand", "landing", "die", "impact"));
        // Robots walk toward the relic and stop within 2 units of it.
        Add<AkAi>(robot, a => { a.target = relic.transform; a.stopDistance = 2; });
        Add<ELEnemise>(robot, e => { e.type = EnemiseType.weakGun; e.bulletDamage = true; e.localAttack = true; });
        Plain(robot, typeof(CTEnemise), typeof(DieCounter));
        // An inactive coin template with a trigger of radius 1. CoinsPool makes 40 copies of it.
        GameObject coin = Off(Go("Coin", level));
        Add<SphereCollider>(coin, c => { c.isTrigger = true; c.radius = 1; });
        Add<Coin>(coin);
        // One effect template serves all seven particle pool types, with 4 copies each.
        GameObject fx = Off(Go("Effect", level));
        Add<ParticleDuration>(fx, d => d.fixedTime = 0.5f);

        GameObject waves = Go("Waves", level);
        Pool robots = Add<Pool>(Go("RobotPool", waves), p => { p.source = robot; p.copy = 12; });
        Add<CoinsPool>(Go("CoinPool", waves), p => { p.source = coin; p.copy = 40; });
        // Add runs each lambda immediately, so each pool captures its own t.
        foreach (ParticlePoolType t in new[] { ParticlePoolType.blood, ParticlePoolType.bloodHeavy, ParticlePoolType.bloodSimple, ParticlePoolType.bulletimpact,
            ParticlePoolType.deadGhost, ParticlePoolType.explosion, ParticlePoolType.particleSmokePuff })
            Add<ParticlePool>(Go("EffectPool " + t, waves), p => { p.type = t; p.source = fx; p.copy = 4; });
        // A single group that always spawns robots from the robot pool.
        Add<PopingRoot>(waves, r => { r.height = 1.1f; r.cicleLevel = 1; r.items = new[] { new PopingItemGroup { name = "robots",
                visibilityRang = new percentRang { start = 0, end = 1 }, propbability = 1,
                items = new[] { new PopingItem { source = robots, propbability = 1 } } } }; });
        Add<PopingSteps>(waves, s =>
        {
            s.maxEnemise = 12;
            // Range(begin, end) gives each interval parameter a start and an end value. Here each
            // one has equal ends, so it stays fixed.
            s.interval = new PopingInterval { duration = Range(10, 10), elements = Range(3, 3), pause = Range(1, 1), maxWaiting = Range(5, 5) };
            s.burst = new PopingBurst { elements = Range(8, 40), groups = Range(2, 4), corner = Range(1, 1), groupsPause = Range(0, 0),
                pause = Range(2, 1), maxWaiting = Range(8, 4) };
        });

        // Activating the root wakes every component under it, except those on objects switched off
        // with Off.
        level.SetActive(true);
    }

    /// <summary>
    /// left is the pad's anchor x as a fraction of the screen. The pad covers half the width and
    /// the full height, and its resting point sits 0.15 right and 0.2 up from the anchor.
    /// </summary>
    static VPadSticky Pad(GameObject parent, string name, float left)
    {
        GameObject g = Go(name, parent);
        return Add<VPadSticky>(g, p => { p.back = Go("Back", g).transform; p.front = Go("Front", g).transform; p.padType = VPadType.stick;
            p.anchor = new Vector2(left, 0); p.surface = new Vector2(0.5f, 1); p.startPosition = new Vector2(left + 0.15f, 0.2f); });
    }

    /// <summary>
    /// A null parent leaves the object at the scene root. The position is local to the parent.
    /// </summary>
    static GameObject Go(string name, GameObject parent, float x = 0, float y = 0, float z = 0, int layer = 0)
    {
        GameObject g = new GameObject(name) { layer = layer };
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// Returns the same object, so calls can be chained.
    /// </summary>
    static GameObject Off(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    static GameObject Plain(GameObject g, params Type[] components)
    {
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    /// <summary>
    /// The inspector runs right after AddComponent. On an inactive object this is before Awake,
    /// which lets it set fields the way the editor would.
    /// </summary>
    static T Add<T>(GameObject g, Action<T> inspector = null) where T : Component
    {
        T c = g.AddComponent<T>();
        if (inspector != null) inspector(c);
        return c;
    }

    /// <summary>
    /// The impact clip lasts 0.3 s and every other clip 1 s.
    /// </summary>
    static Animation Clips(GameObject g, params string[] names)
    {
        Animation a = g.AddComponent<Animation>();
        foreach (string n in names) a.AddClip(new AnimationClip(n, n == "impact" ? 0.3f : 1f), n);
        return a;
    }

    static NavigationList.Item Page(NavigationPage page, GameObject source, NavigationList.Item.Type type) =>
        new NavigationList.Item { page = page, source = source, type = type };

    static PopingBeginEnd Range(float begin, float end) => new PopingBeginEnd { Begin = begin, end = end };

    static CFWeaponBox Box(WeaponType type, float damage, float interval, float speed)
    {
        CFWeaponBox b = new CFWeaponBox { type = type };
        // The same damage, interval and speed are written for every level up to
        // CFWeaponBox.maxLevel.
        for (int i = 0; i < CFWeaponBox.maxLevel; i++) { b.damage[i] = damage; b.interval[i] = interval; b.speed[i] = speed; }
        return b;
    }
}
