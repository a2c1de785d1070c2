/*
 * Drives play-scene components with simulated touches and engine time: stick and button pads, hero
 * running and firing, each weapon and bonus box, timed buffs, and the Healt and Helper utilities.
 * Each test builds its scene with PlayScene helpers (World, Hero, Enemy, Box, BoxAt, Pad), then
 * moves time with Engine.Frame or Engine.Run and asserts on positions, life, pools and handler
 * output. Hold takes a start and an end screen point and Release the point where the touch ends,
 * so a held-stick check sits between the two calls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Touch handling by the virtual pads and the slide detector, and how a held stick moves or arms
/// the hero.
/// </summary>
public class PlayInputTests : PlayScene
{
    /// <summary>
    /// Covers both pad kinds: the sticky pad, which reports raw pixel deltas, and the raycast VPad,
    /// whose knob is clamped to its back.
    /// </summary>
    [Fact]
    public void P1_ADragOnTheStickGivesItsDirectionAndFullForceAndReleaseGivesZero()
    {
        VPadSticky pad = Pad("pad", 0f);
        // Both start at non-zero values so that the zero asserts after Release prove the handler
        // ran, not that it was never called.
        Vector3 dir = Vector3.one;
        float force = -1;
        pad.mHandlerStick += (d, f) => { dir = d; force = f; };
        // A frame runs before the first touch so that the pad has had its first update.
        Engine.Frame();

        // The drag delta is (+60, -80) pixels, and it comes back unnormalised with screen x as
        // world x and screen y as world z; force is 1 at this 100-pixel length.
        Hold(200, 300, 260, 220);
        Assert.Equal(new Vector3(60, 0, -80), dir);
        Assert.Equal(1f, force);

        Release(260, 220);
        Assert.Equal(Vector3.zero, dir);
        Assert.Equal(0f, force);

        // VPad: a raycast from the UI camera (1 unit a pixel) onto its back (100 wide at screen 700,200, knob 20) or the screen behind.
        var screen = new GameObject("screen").AddComponent<BoxCollider>();
        (screen.center, screen.size) = (new Vector3(0, 0, 10.01f), new Vector3(2000, 2000, 0));
        var cam = new GameObject("ui camera").AddComponent<Camera>();
        (cam.orthographic, cam.orthographicSize) = (true, 320);
        VPad vpad = Add<VPad>("vpad", cam.gameObject);
        Transform back = vpad.mPadBack = Child(vpad.gameObject, "back").transform;
        (back.localPosition, back.localScale, back.gameObject.layer) = (new Vector3(220, -120, 10), new Vector3(100, 100, 1), Layer.vPadRight);
        // A unit collider on a back scaled by 100 gives a 100 by 100 hit area, which is half-width
        // 50 around the back's centre.
        back.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0);
        (vpad.mPadButton = Child(back.gameObject, "knob").transform).localScale = new Vector3(0.2f, 0.2f, 1);
        // Only the back's layer is in the mask, so a touch that misses the back does not count as
        // a press on the pad.
        vpad.mMask = 1 << Layer.vPadRight;
        bool pressed = false;
        vpad.mHandlerStick += (d, f) => { dir = d; force = f; };
        vpad.mHandlerButton += p => pressed = p;
        On(vpad);
        // The touch begins at x 640, which is 60 pixels left of the back's centre at 700 and
        // outside its half-width of 50, so the drag is ignored.
        Hold(640, 200, 720, 200);
        Assert.Equal(Vector3.zero, dir);
        // The touch begins at the centre. The delta (30, -40) has length 50 and normalises to
        // (0.6, 0, -0.8), and at one unit per pixel the knob sits at (220+30, -120-40, 10).
        Hold(700, 200, 730, 160);
        Assert.Equal("(0.6, 0.0, -0.8) (250.0, -160.0, 10.0)", dir + " " + vpad.mPadButton.position);
        // 2500 / 6400 is the 50-pixel drag squared over 80 squared.
        Assert.Equal(2500 / 6400f, force, 4);
        // A drag of 100 pixels passes the limit: the knob stops 80 units right of the back's
        // centre (220 + 80 = 300) and force saturates at 1, which matches the 80 in the divisor
        // above.
        Touch(TouchPhase.Moved, 800, 200);
        Assert.Equal("(1.0, 0.0, 0.0) (300.0, -120.0, 10.0) 1", dir + " " + vpad.mPadButton.position + " " + force);
        Release(800, 200);
        Assert.Equal(Vector3.zero, dir);
        // In button mode a touch that begins inside the back, here at (720, 220), sets pressed,
        // and lifting it clears pressed.
        vpad.setPadType(VPadType.button);
        Touch(TouchPhase.Began, 720, 220);
        Assert.True(pressed);
        Release(720, 220);
        Assert.False(pressed);
    }

    /// <summary>
    /// A drag of +100 pixels along screen x becomes a world +x direction, so after one second the
    /// hero has moved more than a unit along x, has stayed on z, faces yaw 90 and plays run.
    /// </summary>
    [Fact]
    public void P2_TheMoveStickRunsTheHeroTowardItsDirectionAndTurnsItThere()
    {
        World();
        CTHero hero = Hero(new Vector3(0, 1.1f, 0));

        Hold(200, 300, 300, 300);
        Engine.Run(1);

        Vector3 p = hero.tr.position;
        Assert.True(p.x > 1, "moved " + p);
        Assert.InRange(p.z, -0.1f, 0.1f);
        Assert.InRange(hero.tr.rotation.eulerAngles.y, 89.9f, 90.1f);
        Assert.Equal("run", hero.GetComponent<Animation>().playing);
    }

    /// <summary>
    /// The gun box gives damage 5 and interval 5; the enemy has 100 life straight ahead at z 10.
    /// </summary>
    [Fact]
    public void P3_TheHeroFiresWhileTheFireStickIsHeldAlongItsAimLineAndStopsOnRelease()
    {
        World();
        Box(WeaponType.gun, damage: 5, interval: 5);
        CTHero hero = Hero(new Vector3(0, 1.1f, 0));
        Healt target = Enemy(new Vector3(0, 1.1f, 10), 100).GetComponent<Healt>();

        // Dragging down the screen (y from 300 to 400) aims along world +z, at the enemy.
        Hold(700, 300, 700, 400);
        Engine.Run(1);
        Assert.InRange(target.life, 94, 97);
        // The aim line's end point stops between 9.4 and 9.6 on z, short of the enemy's centre at
        // 10.
        Assert.InRange(hero.GetComponent<LineRenderer>().GetPosition(1).z, 9.4f, 9.6f);

        // The half-second wait comes before the life snapshot, so the next second has to show no
        // new damage at all.
        Release(700, 400);
        Engine.Run(0.5f);
        float life = target.life;
        Engine.Run(1);
        Assert.Equal(life, target.life);
    }

    /// <summary>
    /// The first drag begins at x 700 and ends over the stick at 200, yet gives no move; the second
    /// is made while Time.timeScale is 0. The moves counter counts only calls with force above 0,
    /// so a handler call that reports zero force still leaves it at 0.
    /// </summary>
    [Fact]
    public void AStickIgnoresTouchesBegunOutsideItAndWhilePausedAndAButtonPadReportsPressAndRelease()
    {
        VPadSticky pad = Pad("pad", 0);
        int moves = 0;
        bool pressed = false;
        pad.mHandlerStick += (d, f) => { if (f > 0) moves++; };
        pad.mHandlerButton += p => pressed = p;
        Engine.Frame();
        Hold(700, 300, 200, 300);
        Release(200, 300);
        Time.timeScale = 0;
        Hold(200, 300, 260, 300);
        // Time scale is restored before the release, so later tests and the button checks run at
        // normal speed.
        Time.timeScale = 1;
        Release(260, 300);
        Assert.Equal(0, moves);

        pad.setPadType(VPadType.button);
        Touch(TouchPhase.Began, 100, 100);
        Assert.True(pressed);
        Release(100, 100);
        Assert.False(pressed);
    }

    /// <summary>
    /// In stick mode the front keeps scale 1; after switching to button mode, a disable and enable
    /// leave it at 1.5 instead of resetting it.
    /// </summary>
    [Fact]
    public void APadKeepsItsFrontScaleThroughEnablesAndADestroyedSlideHearsNoMoreSwipes()
    {
        VPadSticky pad = Pad("pad", 0);
        Engine.Frame();
        Assert.Equal(Vector3.one, pad.front.localScale);
        pad.setPadType(VPadType.button);
        pad.gameObject.SetActive(false);
        pad.gameObject.SetActive(true);
        Assert.Equal(Vector3.one * 1.5f, pad.front.localScale);

        SlideEvent slide = Add<SlideEvent>("slide");
        slide.mUICam = new GameObject("camera").AddComponent<Camera>();
        int swipes = 0;
        slide.setHandler((a, b) => swipes++);
        On(slide);
        Engine.Frame();
        Hold(100, 100, 300, 100);
        Release(300, 100);
        // Unity finishes Object.Destroy at the end of the frame, so the frame below is needed
        // before the second swipe can show that the destroyed slide no longer counts.
        Object.Destroy(slide.gameObject);
        Engine.Frame();
        Hold(100, 100, 300, 100);
        Release(300, 100);
        Assert.Equal(1, swipes);
    }
}

/// <summary>
/// Shot timing, bullet budget and physics-step independence, plus buff stacking and the Healt and
/// Helper rules.
/// </summary>
public class PlayWeaponTests : PlayScene
{
    /// <summary>
    /// The enemy, with its default life of 10, is 21.5 units ahead. The hit lands between 0.45 s
    /// and 0.55 s after launch, so damage waits for the bullet's flight.
    /// </summary>
    [Fact]
    public void P4_AGunShotHitsTheEnemyAfterTheBulletsTravelTime()
    {
        World();
        CTHero hero = Hero(new Vector3(0, 1.1f, 0));
        Healt target = Enemy(new Vector3(0, 1.1f, 21.5f)).GetComponent<Healt>();

        WeaponGroup.Shared().launch(hero.tr.position, Vector3.forward);
        WeaponGroup.Shared().loopEnd();
        Engine.Run(0.45f);
        Assert.Equal(10, target.life);
        Engine.Run(0.1f);
        Assert.Equal(9, target.life);
    }

    /// <summary>
    /// A cap of -1 is below any particle count, so the shot resolves during launch itself: life is
    /// 9 before any engine time passes, and no particle is emitted.
    /// </summary>
    [Fact]
    public void AShotBeyondTheSharedBulletBudgetHitsAtOnceWithoutAParticle()
    {
        World();
        CTHero hero = Hero(new Vector3(0, 1.1f, 0));
        Healt target = Enemy(new Vector3(0, 1.1f, 21.5f)).GetComponent<Healt>();
        BulletParticle.currentCap = -1;
        WeaponGroup.Shared().launch(hero.tr.position, Vector3.forward);
        Assert.Equal(9, target.life);
        Assert.Equal(0, BulletParticle.defaultPs.particleCount);
    }

    /// <summary>
    /// The bullet is launched at speed 20 with a known contact at z 9.5. After 0.2 s it is at z 4
    /// (20 × 0.2) even with a 0.01 s physics step. By 0.6 s it has covered 12 units, more than the
    /// 9.5 to contact, so the hit has been applied.
    /// </summary>
    [Fact]
    public void ABulletSentAtAKnownHitTravelsAndHitsInSecondsWhateverThePhysicsStep()
    {
        World();
        Healt target = Enemy(new Vector3(0, 1.1f, 10)).GetComponent<Healt>();
        Time.fixedDeltaTime = 0.01f;
        BulletItem b = pellets.getFree();
        b.go.SetActive(true);
        b.tr.position = new Vector3(0, 1.1f, 0);
        b.eb.apply = EventBulletApply.enemise;
        b.launchWithContactInfo(Vector3.forward, 20, new Vector3(0, 1.1f, 9.5f), target.GetComponent<Collider>());
        Engine.Run(0.2f);
        Assert.Equal(4, b.tr.position.z, 3);
        Engine.Run(0.4f);
        Assert.Equal(9, target.life);
    }

    /// <summary>
    /// The DataRefresh update runs before any scene exists and must not throw. The hero is then
    /// switched off and on during a held volley, and it must still deal damage in the following
    /// second.
    /// </summary>
    [Fact]
    public void AGunStoppedMidVolleyByDeactivatingTheHeroFiresAgainOnceBackAndADataRefreshNeedsNoListener()
    {
        DataRefresh.shared().update();
        World();
        CTHero hero = Hero(new Vector3(0, 1.1f, 0));
        Healt target = Enemy(new Vector3(0, 1.1f, 10), 100).GetComponent<Healt>();
        Hold(700, 300, 700, 400);
        Engine.Run(0.5f);
        hero.gameObject.SetActive(false);
        hero.gameObject.SetActive(true);
        float life = target.life;
        Engine.Run(1);
        Assert.True(target.life < life, "life " + target.life);
    }

    /// <summary>
    /// Each buff is taken at t 0 and again at t 1, each with a 2 s interval. Stacked, they run
    /// until t 4, so all three are still on at t 3.9 and off at t 4.1; a restart would have ended
    /// them at t 3.
    /// </summary>
    [Fact]
    public void BonusesTakenWhileTheyRunExtendThemInsteadOfRestarting()
    {
        World();
        CTHero hero = Hero(new Vector3(0, 1.1f, 0));
        CFWeaponBox conf = Box(WeaponType.speed, speed: 30, interval: 2);
        for (int i = 0; i < 2; i++)
        {
            hero.addSpeedBuff(conf);
            hero.applyStar(conf);
            progression.setBoxPointsMultiplier(conf);
            Engine.Run(1);
        }
        Engine.Run(1.9f);
        Assert.Equal(new object[] { 30f, true, true }, new object[] { hero.GetComponent<BasicMobile>().speed, hero.getIsStar(), progression.isMultiplier });
        Engine.Run(0.2f);
        Assert.Equal(new object[] { 10f, false, false }, new object[] { hero.GetComponent<BasicMobile>().speed, hero.getIsStar(), progression.isMultiplier });
    }

    /// <summary>
    /// rmLife returns true only for a lethal hit. The change event carries (max, life, dead,
    /// removing). A lethal hit reports life -2 yet leaves life refilled to max 10 at once, and
    /// onDie fires only after the frame ends. With imortal 3, a hit of 50 stops life at 3 and is
    /// not lethal.
    /// </summary>
    [Fact]
    public void HealtLosesLifeDownToItsImmortalFloorAndALethalHitRefillsItAndReportsTheDeathAtEndOfFrame()
    {
        Healt h = Add<Healt>("life");
        h.life = 10;
        On(h);
        int deaths = 0;
        string change = "";
        h.onDie += () => deaths++;
        h.onHealtChange += (max, life, dead, removing) => change = max + " " + life + " " + dead + " " + removing;
        Assert.False(h.rmLife(4));
        Assert.Equal("10 6 False True", change);
        h.addLife(9);
        Assert.True(h.isFull());
        Assert.True(h.rmLife(12));
        Assert.Equal("10 -2 True True", change);
        Assert.Equal(10, h.life);
        Assert.Equal(0, deaths);
        Engine.Frame();
        Assert.Equal(1, deaths);
        h.imortal = 3;
        Assert.False(h.rmLife(50));
        Assert.Equal(3, h.life);
    }

    /// <summary>
    /// The two results of 0 differ in their looped flag, so the flag is not set merely when the
    /// returned value wraps. shuffleSeq(a, b) yields a permutation of a up to b-1 and is empty when
    /// a equals b. addAtPos inserts before the given index and treats a null array as empty.
    /// </summary>
    [Fact]
    public void HelperLoopsARangeShufflesASequenceAndInsertsOrRemovesAtAPosition()
    {
        bool looped;
        Assert.Equal(3, Helper.rangLooping(0, 3, 1, 2, out looped));
        Assert.False(looped);
        Assert.Equal(0, Helper.rangLooping(0, 3, 1, 3, out looped));
        Assert.False(looped);
        Assert.Equal(1, Helper.rangLooping(0, 3, 1, 0, out looped));
        Assert.True(looped);
        Assert.Equal(0, Helper.rangLooping(0, 3, 0, 3, out looped));
        Assert.True(looped);
        Assert.Equal(new[] { 2, 3, 4, 5, 6 }, Helper.shuffleSeq(2, 7).OrderBy(i => i));
        Assert.Empty(Helper.shuffleSeq(4, 4));
        Assert.Equal(new[] { "a", "x", "b" }, Helper.addAtPos(new[] { "a", "b" }, 1, "x"));
        Assert.Equal(new[] { "x" }, Helper.addAtPos(null, 0, "x"));
        Assert.Equal(new[] { "a", "c" }, Helper.removeAtPos(new[] { "a", "b", "c" }, 1));
    }
}

/// <summary>
/// The shotgun, rocket and mine hit rules, each reached through WeaponGroup.switchWeapon and
/// launch.
/// </summary>
public class PlayWeaponBoxTests : PlayScene
{
    /// <summary>
    /// After 0.1 s three pellets are past z 2 and the enemy at z 6 is not yet hit. By 0.4 s all
    /// pellets are gone and life is 94, which is three hits of 2.
    /// </summary>
    [Fact]
    public void P5_ShotgunPelletsFlyAndEachHitsTheEnemyByTrigger()
    {
        World();
        Box(WeaponType.shotgun, damage: 2, speed: 20);
        CTHero hero = Hero(new Vector3(0, 1.1f, 0));
        Healt target = Enemy(new Vector3(0, 1.1f, 6), 100).GetComponent<Healt>();
        WeaponGroup group = WeaponGroup.Shared();
        group.switchWeapon(typeof(WeaponShotgun), null, WeaponType.shotgun);

        group.launch(hero.tr.position, Vector3.forward);
        group.loopEnd();
        Engine.Run(0.1f);
        Assert.Equal(3, Object.FindObjectsOfType<ShotgunBulletItem>().Count(b => b.tr.position.z > 2));
        Assert.Equal(100, target.life);
        Engine.Run(0.3f);
        Assert.Empty(Object.FindObjectsOfType<ShotgunBulletItem>());
        Assert.Equal(94, target.life);
    }

    /// <summary>
    /// The rocket hits the enemy at x 0. The enemy 2.5 units to its side takes the same 3 damage,
    /// the one 5 units away takes none, and the rocket object is removed.
    /// </summary>
    [Fact]
    public void P6_ARocketDamagesEveryEnemyInItsBlastRadiusAndNoneOutside()
    {
        World();
        Box(WeaponType.rocket, damage: 3, speed: 20);
        CTHero hero = Hero(new Vector3(0, 1.1f, 0));
        Healt hit = Enemy(new Vector3(0, 1.1f, 10)).GetComponent<Healt>();
        Healt near = Enemy(new Vector3(2.5f, 1.1f, 10)).GetComponent<Healt>();
        Healt far = Enemy(new Vector3(-5, 1.1f, 10)).GetComponent<Healt>();
        WeaponGroup group = WeaponGroup.Shared();
        group.switchWeapon(typeof(WeaponRocket), null, WeaponType.rocket);

        group.launch(hero.tr.position, Vector3.forward);
        group.loopEnd();
        Engine.Run(1);
        Assert.Equal(new float[] { 7, 7, 10 }, new[] { hit.life, near.life, far.life });
        Assert.Empty(Object.FindObjectsOfType<RocketItem>());
    }

    /// <summary>
    /// The enemy starts 30 units off, so the mine has no effect until the enemy is moved 2 units
    /// from it, where its speed multiplier drops to 0.2. The mine is still active 5.2 s after
    /// launch and hidden by 5.4 s.
    /// </summary>
    [Fact]
    public void P7_ADroppedMineSlowsAnEnemyEnteringItAndHidesAfterItsTime()
    {
        World();
        CTHero hero = Hero(new Vector3(0, 1.1f, 0));
        ELEnemise enemy = Enemy(new Vector3(0, 1.1f, 30));
        WeaponGroup group = WeaponGroup.Shared();
        group.switchWeapon(typeof(WeaponMine), null, WeaponType.mine);

        group.launch(hero.tr.position, Vector3.forward);
        group.loopEnd();
        Engine.Run(0.3f);
        MineItem mine = Object.FindObjectOfType(typeof(MineItem)) as MineItem;
        Assert.Equal(1f, enemy.GetComponent<BasicMobile>().speedMultiplier);

        enemy.transform.position = mine.tr.position + new Vector3(0, 0, 2);
        Engine.Run(0.1f);
        Assert.Equal(0.2f, enemy.GetComponent<BasicMobile>().speedMultiplier);
        Engine.Run(4.8f);
        Assert.True(mine.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(mine.gameObject.activeSelf);
    }
}

/// <summary>
/// Picking up bonus boxes, spending ammunition, dropping a weapon, and timed bonuses such as speed,
/// relic healing, point doubling and the star.
/// </summary>
public class PlayWeaponBonusTests : PlayScene
{
    /// <summary>
    /// Standing on a laser box arms the hero within 0.1 s.
    /// </summary>
    [Fact]
    public void P8_TheLaserHitsWhileHeldAndTheAmmoBarShowsItsBuffer()
    {
        World();
        Box(WeaponType.laser, amount: 5, damage: 4, interval: 2);
        CTHero hero = Hero(new Vector3(0, 1.1f, 0));
        Healt target = Enemy(new Vector3(0, 1.1f, 10)).GetComponent<Healt>();
        AmmunitionLeft ammo = Add<AmmunitionLeft>("ammo");
        ammo.slider = Add<AkUIProgressStreach>("bar");
        On(ammo);
        WeaponBox box = BoxAt(WeaponType.laser, hero.tr.position);
        Engine.Run(0.1f);
        Assert.Same(hero.laser, WeaponGroup.Shared().getWeapon());

        Hold(700, 300, 700, 400);
        Engine.Run(0.2f);
        // While the stick is held, the bar drains within the current charge and reads about 0.9
        // after 0.2 s.
        Assert.InRange(ammo.slider.value, 0.88f, 0.93f);
        Assert.Equal(10, target.life);
        Engine.Run(0.3f);
        Assert.Equal(8, target.life);
        // The box's amount falls from 5 to 4 during the hold.
        Assert.Equal(4, box.amount);

        Release(700, 400);
        Engine.Run(1);
        Assert.Equal(8, target.life);
        // After release the bar settles at 0.8, which is the 4 remaining out of the box's 5.
        Assert.Equal(0.8f, ammo.slider.value, 3);
    }

    /// <summary>
    /// The spawner lists laser and shotgun, but only a shotgun box appears: none by 1.4 s, one by
    /// 3.3 s, at height 1.1 and within 5.5 units in x and z of one of the spots.
    /// </summary>
    [Fact]
    public void P9_AWeaponBoxArmsTheHeroWithItsAmmoAndTheGunReturnsWhenItIsEmptyOrDropped()
    {
        World();
        Box(WeaponType.shotgun, amount: 2, interval: 5);
        PlayerLevel.setWeapon(WeaponType.laser, -1);
        CTHero hero = Hero(new Vector3(0, 1.1f, 0));
        WeaponGroup group = WeaponGroup.Shared();
        Vector3[] spots = { new Vector3(0, 0, 20), new Vector3(20, 0, 0), new Vector3(-20, 0, 0) };
        Spawner(hero.tr, spots, WeaponType.laser, WeaponType.shotgun);
        Engine.Run(1.4f);
        Assert.Empty(Object.FindObjectsOfType<WeaponBox>());
        Engine.Run(1.9f);
        WeaponBox shotgun = Assert.Single(Object.FindObjectsOfType<WeaponBox>());
        Vector3 at = shotgun.tr.position;
        Assert.Equal((WeaponType.shotgun, 1.1f), (shotgun.type, at.y));
        Assert.Contains(spots, s => Mathf.Abs(s.x - at.x) <= 5.5f && Mathf.Abs(s.z - at.z) <= 5.5f);

        // Moving the hero onto the box equips the shotgun, makes that box the held box and shows
        // the drop button.
        hero.tr.position = at;
        Engine.Run(0.1f);
        Assert.Same(hero.shotgun, group.getWeapon());
        Assert.Same(shotgun, group.getWeaponBox());
        Assert.True(drop.activeSelf);

        // Each volley (stick held, then let go) spends one shot of the held box; out of ammo, the gun is back.
        Hold(700, 300, 700, 400);
        Release(700, 400);
        Engine.Run(0.25f);
        Assert.Equal((1, hero.shotgun), (shotgun.amount, group.getWeapon()));
        Hold(700, 300, 700, 400);
        Release(700, 400);
        Engine.Run(0.2f);
        Assert.Same(hero.gun, group.getWeapon());
        Assert.Null(group.getWeaponBox());
        Assert.False(shotgun.gameObject.activeSelf);

        // With a rocket box held, clicking drop returns the gun and hides the button, and the
        // rocket box ends up at y 3.1, 2 above the spawn height. The emptied shotgun box is active
        // again 0.6 s later.
        WeaponBox rocket = BoxAt(WeaponType.rocket, hero.tr.position);
        Engine.Run(0.1f);
        Assert.Same(hero.rocket, group.getWeapon());
        drop.SendMessage("OnClick");
        Assert.Same(hero.gun, group.getWeapon());
        Assert.False(drop.activeSelf);
        Assert.Equal(3.1f, rocket.tr.position.y, 3);
        Engine.Run(0.6f);
        Assert.True(shotgun.gameObject.activeSelf);
    }

    /// <summary>
    /// All three spots are at the origin where the hero stands, so no box appears in 3 s and the
    /// hero keeps the gun. Once the hero moves 20 units away, a box appears within a second.
    /// </summary>
    [Fact]
    public void ABonusBoxNeverAppearsWithinReachOfTheHero()
    {
        World();
        CTHero hero = Hero(new Vector3(0, 1.1f, 0));
        Spawner(hero.tr, new Vector3[3], WeaponType.shotgun);
        Engine.Run(3);
        Assert.Empty(Object.FindObjectsOfType<WeaponBox>());
        Assert.Same(hero.gun, WeaponGroup.Shared().getWeapon());

        hero.tr.position = new Vector3(0, 1.1f, 20);
        Engine.Run(1);
        Assert.Single(Object.FindObjectsOfType<WeaponBox>());
    }

    /// <summary>
    /// After the first frame the hero's speed is 75. A speed box raises it to 120 with the trail
    /// shown for its 2 s interval. A relicAddLife box heals the relic to 65 after 60 was removed.
    /// The multiplier doubles the points increment for 3 s. A speed pad under the hero gives 120
    /// and disables its own collider.
    /// </summary>
    [Fact]
    public void P10_BonusesSpeedUpTheHeroHealTheRelicAndDoubleThePoints()
    {
        World();
        Box(WeaponType.speed, speed: 120, interval: 2);
        Box(WeaponType.relicMaxLife, speed: 100);
        Box(WeaponType.relicAddLife, speed: 0.25f);
        Box(WeaponType.pointMultiplier, interval: 3);
        PlayerLevel.setWeapon(WeaponType.speed, 2);
        CTHero hero = Hero(new Vector3(0, 1.1f, 0));
        BasicMobile bm = hero.GetComponent<BasicMobile>();
        hero.gameObject.AddComponent<HeroSpeedTweek>();
        GPRelic relic = Relic(new Vector3(20, 1.1f, 0));
        Engine.Frame();
        Assert.Equal(75, bm.speed);

        BoxAt(WeaponType.speed, hero.tr.position);
        Engine.Run(0.1f);
        Assert.Equal(120, bm.speed);
        Assert.True(hero.speedTrail.activeSelf);
        Engine.Run(2);
        Assert.Equal(75, bm.speed);

        relic.getHealt().rmLife(60);
        BoxAt(WeaponType.relicAddLife, hero.tr.position);
        Engine.Run(0.1f);
        Assert.Equal(65, relic.getHealt().life);

        BoxAt(WeaponType.pointMultiplier, hero.tr.position);
        Engine.Run(0.1f);
        Assert.Equal(2, progression.incrementPointsValue());
        Engine.Run(3);
        Assert.Equal(1, progression.incrementPointsValue());

        speedTrigger pad = Add<speedTrigger>("speed pad");
        pad.collider = pad.gameObject.AddComponent<SphereCollider>();
        pad.collider.isTrigger = true;
        pad.renderFx = pad.gameObject.AddComponent<MeshRenderer>();
        pad.transform.position = hero.tr.position;
        On(pad);
        Engine.Run(0.1f);
        Assert.Equal(120, bm.speed);
        Assert.False(pad.collider.enabled);
    }

    /// <summary>
    /// Touching first, a dieOnPlayerTouch enemy, kills it only while the star runs. After the 2 s
    /// star interval has passed, touching second leaves it active.
    /// </summary>
    [Fact]
    public void P11_AnEnemyThatDiesOnTouchDiesWhenTheStarHeroTouchesItAndOnlyThen()
    {
        World();
        CTHero hero = Hero(new Vector3(0, 1.1f, 0));
        ELEnemise first = Enemy(new Vector3(0, 1.1f, 10));
        ELEnemise second = Enemy(new Vector3(10, 1.1f, 0));
        first.dieOnPlayerTouch = second.dieOnPlayerTouch = true;

        hero.applyStar(Box(WeaponType.speed, interval: 2));
        Assert.True(hero.getIsStar());
        Assert.True(hero.startParticle.activeSelf);
        hero.tr.position = first.transform.position;
        Engine.Run(1);
        Assert.False(first.gameObject.activeSelf);

        Engine.Run(1.1f);
        Assert.False(hero.getIsStar());
        hero.tr.position = second.transform.position;
        Engine.Run(1);
        Assert.True(second.gameObject.activeSelf);
    }
}
