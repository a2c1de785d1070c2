/*
 * Runs full rounds of the game in one scene: enemy waves and levels, enemy attacks on the relic
 * and the hero, relic life and repair, scoring, missions, totems, the camera, pauses, level
 * loading and pooled effects. World builds the round from plain GameObjects (progression config,
 * missions, particle and coin pools, relic, hero, camera, spawn surface and spawner) and runs 1.1
 * s so everything has started. Tests then spawn enemies with Spawn, damage them with Shoot (a
 * direct bullet event with no flight) and advance time. Helpers such as Child, Up, F and BE keep
 * the setup to one line per object.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static MissionItem;

/// <summary>
/// Every test runs with gravity off, and Dispose fails the test if the engine logged any exception.
/// </summary>
public class PlayRoundTests : GameTest
{
  /// <summary>
  /// Set by World and read by the tests; relic and hero stay null in the tests that do not call
  /// World.
  /// </summary>
  LevelProgression lp; PopingRoot root; GPRelic relic; BasicMobile hero; SoundFxBox sfx;

  public PlayRoundTests() { Physics.gravity = Vector3.zero; }
  /// <summary>
  /// Gravity is restored before the exception check, so a failing assert still leaves gravity set
  /// for the next test.
  /// </summary>
  public override void Dispose() { Physics.gravity = new Vector3(0, -9.81f, 0); Assert.Empty(Engine.Exceptions); base.Dispose(); }

  /// <summary>
  /// Children start inactive unless on is true, so a caller can wire a child up before Up or
  /// SetActive turns it on.
  /// </summary>
  static GameObject Child(Component p, string n, bool on = false) { var g = new GameObject(n); g.transform.parent = p.transform; g.SetActive(on); return g; }
  static T Up<T>(T c) where T : Component { c.gameObject.SetActive(true); return c; }
  static T With<T>(Component c) where T : Component => c.gameObject.AddComponent<T>();
  /// <summary>
  /// Builds a group with one pool, chosen with probability 1, visible only in the from..to part of
  /// the level range.
  /// </summary>
  static PopingItemGroup Group(Pool p, float from = 0, float to = 1) => new PopingItemGroup { visibilityRang = new percentRang { start = from, end = to },
    propbability = 1, items = new[] { new PopingItem { source = p, propbability = 1 } } };
  /// <summary>
  /// Five values a, a+step, ..., a+4·step; for example F(100, 100) is 100, 200, 300, 400, 500.
  /// </summary>
  static float[] F(float a, float step = 0) => Enumerable.Range(0, 5).Select(i => a + i * step).ToArray();
  static PopingBeginEnd BE(float begin, float end) => new PopingBeginEnd { Begin = begin, end = end };
  static MissionParam M(MissionItem t, int n) => new MissionParam { type = t, targetGoal = n };
  /// <summary>
  /// Returns the completed fraction of the first current mission of type t, or -1 when no such
  /// mission is active.
  /// </summary>
  static float Mission(MissionItem t) { float p = -1; MissionRoot.Shared().eachItem(i => { if (i.param.type == t) p = i.completedPercent; }); return p; }
  /// <summary>
  /// copy selects an instance page, which is created when opened, instead of an existing object
  /// that is enabled and disabled.
  /// </summary>
  static NavigationList.Item Page(NavigationPage p, GameObject g, bool copy = false) =>
    new NavigationList.Item { page = p, source = g, type = copy ? NavigationList.Item.Type.instance : NavigationList.Item.Type.enablable };
  static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
  /// <summary>
  /// Counts enemies by name prefix, so pool clones named "scout(Clone)" and "enemy(Clone)" are told
  /// apart.
  /// </summary>
  static int Count(string n) => All<ELEnemise>().Count(e => e.name.StartsWith(n));
  static bool On(Component c) => c.gameObject.activeSelf;
  static Vector3 V(float x, float z) => new Vector3(x, 0, z);
  static int Level => EnemiseLevel.shared().getLevel();

  // A round. Enemy life 2 + level, bite 10 + level, stone 2 s, gun 1..5; hero gun 20 dps a level; relic 100 a level.
  void World(params MissionParam[] missions) => World(null, missions);
  /// <summary>
  /// steps runs on the inactive spawner before Up, so components it adds, such as PopingSteps, are
  /// in place when the spawner starts.
  /// </summary>
  void World(Action<GameObject> steps, params MissionParam[] missions)
  {
    // The Money singleton is touched first, before any component that may ask for it starts.
    Money.Shared();
    lp = Add<LevelProgression>("game"); var g = lp.gameObject;
    lp.weaponBox = new[] { new CFWeaponBox { type = WeaponType.relicMaxLife, speed = F(100, 100) },
      new CFWeaponBox { type = WeaponType.gun, damage = F(10, 10), interval = F(.5f) },
      new CFWeaponBox { type = WeaponType.pointMultiplier, interval = F(5) } };
    lp.enemise = new[] { new CFEnemise { speedStart = 5, speedEnd = 5, lifeStart = 2, lifeEnd = 27, stoneBuffDurationStart = 2, sonteBuffDurationEnd = 2,
      localAttackDamageMin = 10, localAttackDamageMax = 35, weapon = new CFWeaponBox { damage = F(1, 1), interval = F(1), speed = F(20) } } };
    g.AddComponent<EndGameHandler>();
    // Without mission arguments, the round uses kill 5 enemies, collect 5 coins and keep the relic
    // alive for 99.
    var list = new MissionList { item = missions.Length > 0 ? missions : new[] { M(killEnemieOfType, 5), M(collectCoins, 5), M(KeepAliveRelic, 99) } };
    g.AddComponent<MissionRoot>().missionList = new[] { list, list, list };
    sfx = g.AddComponent<SoundFxBox>(); sfx.alarme = new AudioClip("alarme", 1);
    sfx.source = sfx.scoreSource = sfx.walkingSource = g.AddComponent<AudioSource>(); sfx.alarmeSource = g.AddComponent<AudioSource>();
    g.AddComponent<AkInApp>(); g.AddComponent<NonConsumableProduct>(); g.SetActive(true);
    // One pool of two copies per ParticlePoolType, each effect lasting 0.5 s, so any effect an
    // enemy or weapon asks for can be found.
    foreach (ParticlePoolType t in Enum.GetValues(typeof(ParticlePoolType)))
    {
      var pp = Add<ParticlePool>(t + " pool"); pp.type = t; pp.copy = 2;
      var fx = Add<ParticleDuration>(t + " fx"); fx.fixedTime = .5f; pp.source = fx.gameObject; Up(pp);
    }
    var coins = Add<CoinsPool>("coins"); coins.copy = 3;
    var coin = Add<Coin>("coin"); With<SphereCollider>(coin).isTrigger = true; coins.source = coin.gameObject; Up(coins);
    // The relic sits on the relic layer with a 1.5-radius trigger, which is what enemy guns aim at
    // through their layer mask.
    var r = Add<Healt>("relic").gameObject; r.layer = Layer.relic;
    var beam = r.AddComponent<PiloneFxController>(); beam.renderer = r.AddComponent<MeshRenderer>(); beam.lightBeam = new Material();
    var zone = r.AddComponent<SphereCollider>(); zone.isTrigger = true; zone.radius = 1.5f;
    relic = r.AddComponent<GPRelic>(); relic.fog = Child(relic, "fog", true); relic.fog.AddComponent<ParticleSystem>();
    relic.tower = Child(relic, "tower", true); relic.towerBreak = Child(relic, "broken"); relic.explosion = Child(relic, "boom"); relic.restoreFx = Child(relic, "fixed");
    Up(relic);
    hero = Add<BasicMobile>("hero"); var h = hero.gameObject;
    h.AddComponent<Rigidbody>(); h.AddComponent<CapsuleCollider>(); h.AddComponent<SphereCollider>().isTrigger = true; h.AddComponent<StoneBuff>();
    var ct = h.AddComponent<CTHero>(); ct.levelup = Child(hero, "lvl"); ct.speedTrail = Child(hero, "trail"); ct.startParticle = Child(hero, "star");
    // The hero starts at (0, 0, -10), 10 units from the relic, so enemies heading for the relic do
    // not reach it at first.
    h.AddComponent<ESPlayer>(); h.transform.position = V(0, -10); Up(hero);
    var cm = Add<CameraMoving>("camera"); cm.mTarget = h.transform; cm.mReliatvePosition = new Vector3(0, 10, -8); cm.pov = new CameraPOV[0];
    With<Camera>(cm); With<Animation>(cm).clip = new AnimationClip("shake", 1); Up(cm);
    var ground = Add<SpwanSurface>("ground"); ground.mesh = new Mesh();
    ground.popingSports = new[] { V(15, 0), V(-15, 0), V(0, 15) }.Select(p => { var s = Child(ground, "spot", true).transform; s.position = p; return s; }).ToArray();
    Up(ground);
    // The spawner has one group fed by an 8-copy enemy pool and places spawns at height 1.1.
    root = Add<PopingRoot>("spawner"); root.height = 1.1f; root.cicleLevel = 1;
    root.items = new[] { Group(Enemies(8)) };
    steps?.Invoke(root.gameObject);
    Up(root);
    // The 1.1 s run lets every component start and finish its first frames before the test acts.
    Engine.Run(1.1f);
  }

  // An enemy prefab walking to the relic (landing, death 0.4 s) and its pool.
  Pool Enemies(int copy, Action<ELEnemise> setup = null)
  {
    var e = Add<Rigidbody>("enemy").gameObject; e.layer = Layer.enemies; e.AddComponent<CapsuleCollider>();
    var anim = e.AddComponent<Animation>();
    // Only "landing" begins with 'l' and only "die" with 'd', so those two clips last 0.4 s and
    // the rest 0.5 s.
    foreach (var n in "landing die idle run run_hand impact fired".Split(' ')) anim.AddClip(new AnimationClip(n, n[0] == 'l' || n[0] == 'd' ? .4f : .5f), n);
    e.AddComponent<PlayerAnimation>().anim = anim; e.AddComponent<BasicMobile>();
    var el = e.AddComponent<ELEnemise>(); el.bulletDamage = true;
    e.AddComponent<CTEnemise>(); e.AddComponent<AkAi>().target = relic.transform; e.AddComponent<DieCounter>();
    // setup runs on the prefab before the pool exists, so the change carries over to the copies
    // the pool makes.
    setup?.Invoke(el);
    var pool = Add<Pool>("enemies"); pool.source = e; pool.copy = copy; return Up(pool);
  }

  static WeaponGun Gun(Component owner) { var gun = With<WeaponGun>(owner); gun.poolName = ""; gun.pOut = Child(owner, "out", true).transform; return gun; }

  /// <summary>
  /// Asserts that manualRun accepted the spawn, so a full pool fails the test here, not later.
  /// </summary>
  ELEnemise Spawn(Vector3 at, Pool p = null) { GameObject go; Assert.True(root.manualRun(out go, at, p)); return go.GetComponent<ELEnemise>(); }

  /// <summary>
  /// Raises the bullet event straight on the target's listener, so damage applies at once with no
  /// bullet flight.
  /// </summary>
  static void Shoot(Component target, float damage, EventBulletApply to = EventBulletApply.enemise) =>
    target.GetComponent<EventsListener>().Raise(new EventBullet { apply = to, damage = damage, weaponType = WeaponType.gun });

  /// <summary>
  /// A scout comes before each group. By 3.1 s there is one scout and no enemy, by 13 s two scouts,
  /// one enemy and level 1, and by 31 s five of each and level 3. The max lives 3, 4 and 5 are life
  /// 2 + level for enemies spawned at levels 1, 2 and 3.
  /// </summary>
  [Fact]
  public void P12_WavesComeInGroupsScoutFirstGrowingInNumberAndLevel()
  {
    World(s =>
    {
      var ps = s.AddComponent<PopingSteps>(); ps.interval = new PopingInterval(); ps.scoutPool = Enemies(6, e => e.name = "scout");
      var no = BE(0, 0); ps.burst = new PopingBurst { elements = BE(2, 52), groups = BE(2, 2), corner = no, groupsPause = no, pause = BE(1, 1), maxWaiting = no };
    });
    Engine.Run(2);
    Assert.Equal((1, 0), (Count("scout"), Count("enemy")));
    Engine.Run(9.9f);
    Assert.Equal((2, 1, 1), (Count("scout"), Count("enemy"), Level));
    Engine.Run(18);
    Assert.Equal((5, 5, 3), (Count("scout"), Count("enemy"), Level));
    Assert.Equal(new[] { 3f, 3, 3, 4, 4, 4, 4, 5, 5, 5 }, All<ELEnemise>().Select(e => e.GetComponent<Healt>().getMaxLife()).OrderBy(l => l));
  }

  /// <summary>
  /// The popping stop and restart at 2 s does not reset the waves: by 13.5 s there are 3 scouts and
  /// level 2. Nine pops into the 8-copy enemy pool leave exactly 8 enemies.
  /// </summary>
  [Fact]
  public void WavesGoOnAfterAStopAndAPopIntoAFullPoolGivesUp()
  {
    PopingSteps ps = null;
    World(s =>
    {
      var g = SpwanSurface.shared(); g.popingSports = Enumerable.Repeat(g.popingSports[0], 8).ToArray();
      ps = s.AddComponent<PopingSteps>(); ps.interval = new PopingInterval(); ps.scoutPool = Enemies(6, e => e.name = "scout");
      var no = BE(0, 0); ps.burst = new PopingBurst { elements = BE(8, 8), groups = BE(8, 8), corner = no, groupsPause = no, pause = no, maxWaiting = no };
    });
    Engine.Run(2);
    ps.popingActive(false); ps.popingActive(true);
    Engine.Run(11.5f);
    Assert.Equal((3, 2), (Count("scout"), Level));
    for (int i = 0; i < 9; i++) ps.pop(V(0, 20));
    Assert.Equal(8, Count("enemy"));
  }

  /// <summary>
  /// The triangle (0,0), (1,0), (0,1) on xz, moved to (50, 0, 50), holds exactly the points with x
  /// ≥ 50, z ≥ 50 and x + z ≤ 101.
  /// </summary>
  [Fact]
  public void ARandomPointLiesOnTheSurfaceWhereItWasPlaced()
  {
    var s = Add<SpwanSurface>("ground"); s.mesh = new Mesh { vertices = new[] { V(0, 0), V(1, 0), V(0, 1) }, triangles = new[] { 0, 1, 2 } };
    s.transform.position = V(50, 50); Up(s);
    var p = s.getRandomPoint(Vector3.zero, 100);
    Assert.True(p.x >= 50 && p.z >= 50 && p.x + p.z <= 101, p.ToString());
  }

  /// <summary>
  /// At level 1 an enemy has life 3 (2 + 1), bite 11 (10 + 1) and gun damage 1. At level 13 these
  /// are 15, 23 and 3, with explosion damage equal to the bite, speed 5 and stone 2 s. The hero gun
  /// goes from 20 to 80 damage once its level is set to 3 and the options are loaded again.
  /// </summary>
  [Fact]
  public void P13_EnemyStatsFollowTheEnemyLevelHeroGunItsUpgrade()
  {
    World();
    var armed = Enemies(2, e => e.GetComponent<CTEnemise>().weapon = Gun(e));
    var heroGun = Up(Gun(Add<Transform>("hero gun")));
    Engine.Run(1.1f);
    var weak = Spawn(V(0, 9), armed);
    EnemiseLevel.shared().setLevel(13);
    var strong = Spawn(V(0, -9), armed);
    Func<ELEnemise, (float, int, float)> stats = e => (e.GetComponent<Healt>().life, e.eLocalAttack.damage, e.GetComponent<WeaponGun>().options.damage);
    Assert.Equal(((3f, 11, 1f), (15f, 23, 3f)), (stats(weak), stats(strong)));
    Assert.Equal((23f, 5f, 2f), (strong.eExplosion.damage, strong.GetComponent<BasicMobile>().speed, strong.eStoneBuff.duration));
    heroGun.loadOption();
    Assert.Equal(20f, heroGun.options.damage);
    PlayerLevel.getWeapon(WeaponType.gun);
    PlayerLevel.setWeapon(WeaponType.gun, 3);
    heroGun.loadOption();
    Assert.Equal(80f, heroGun.options.damage);
  }

  [Fact]
  public void P14_EnemyLandsWalksDiesScoresDropsACoinTheHeroTakes()
  {
    World();
    // The enemy lands with its mover and body disabled and walks once both are on, ending up
    // between z 2 and 6 on its way to the relic at the origin.
    var e = Spawn(V(0, 8)); var bm = e.GetComponent<BasicMobile>(); var body = e.GetComponent<CapsuleCollider>();
    Assert.False(bm.enabled || body.enabled);
    Engine.Run(2);
    Assert.True(bm.enabled && body.enabled);
    Assert.InRange(e.transform.position.z, 2, 6);
    // A life-3 enemy survives the first shot of 2 with 1 left; the second shot kills it.
    Shoot(e, 2);
    Assert.Equal(1, e.GetComponent<Healt>().life);
    Shoot(e, 2);
    var coin = All<Coin>().Single();
    Assert.Equal(e.transform.position.z, coin.transform.position.z, 3);
    // One kill gives 1 point and 1/5 of the kill-5 mission.
    Assert.Equal((1, .2f), (LevelProgression.points, Mission(killEnemieOfType)));
    // 0.5 s covers the 0.4 s die clip, after which the enemy is inactive.
    Engine.Run(.5f);
    Assert.False(On(e));
    hero.transform.position = coin.transform.position;
    Engine.Run(.1f);
    // Walking onto the coin hides it, adds 1 to the fortune and advances the coin mission to 1/5.
    Assert.Equal((false, 1, .2f), (On(coin), Money.Shared().getFortune(), Mission(collectCoins)));
  }

  /// <summary>
  /// The relic has 100 life. A level-1 exploder next to it deals 11 and vanishes, leaving one
  /// explosion effect. A biter then brings life to about 78, 11 more. A shooter stops about 6 units
  /// out and deals 3 to 4 in 2 s.
  /// </summary>
  [Fact]
  public void P15_EnemiesBlowUpBiteShootTheRelicPetrifyAndPushTheHero()
  {
    World();
    var exploder = Enemies(1, e => e.explosion = true); var biter = Enemies(1, e => e.localAttack = true);
    var pusher = Enemies(1, e => e.repulsePlayer = true); var stoner = Enemies(1, e => e.stoneOnPlayerTouch = true);
    var shooter = Enemies(1, e =>
    {
      e.distanceAttack = true; e.GetComponent<AkAi>().stopDistance = 6;
      var gun = Gun(e); gun.apply = EventBulletApply.relic; gun.bulletLayerMask = 1 << Layer.relic; e.GetComponent<CTEnemise>().weapon = gun;
    });
    var bullets = Add<BulletParticle>("bullets"); With<ParticleSystem>(bullets); Up(bullets);
    Engine.Run(1.1f);
    var life = relic.healt;
    var boom = Spawn(V(0, 1), exploder);
    Engine.Run(.3f);
    Assert.Equal((89f, false), (life.life, On(boom)));
    Assert.Single(All<ParticleDuration>(), p => p.name.StartsWith("explosion"));
    var bite = Spawn(V(0, 1), biter);
    Engine.Run(1.1f);
    Assert.InRange(life.life, 77, 80);
    bite.die(WeaponType.gun);
    Engine.Run(.5f);
    var gunner = Spawn(V(0, 12), shooter); var gbm = gunner.GetComponent<BasicMobile>();
    Engine.RunUntil(() => gbm.enabled && !gbm.isMoving, 10);
    float before = life.life;
    Engine.Run(2);
    Assert.InRange(before - life.life, 3, 4);
    Assert.InRange(gunner.transform.position.magnitude, 5.5f, 6.5f);

    // The stoner, spawned on the hero, stops the hero and removes itself. The hero moves again
    // once the 2 s stone has passed.
    hero.isMoving = true;
    var stone = Spawn(hero.transform.position, stoner);
    Engine.Run(.2f);
    Assert.Equal((false, false), (hero.isMoving, On(stone)));
    Engine.Run(2);
    Assert.True(hero.isMoving);
    // The pusher, spawned one unit along +x from the hero, throws the hero along -x faster than 10
    // units per second.
    Spawn(hero.transform.position + Vector3.right, pusher);
    Engine.Run(.2f);
    Assert.True(hero.rb.velocity.x < -10);
  }

  /// <summary>
  /// At relicMaxLife level 1 the relic has 200 max life, no fog, the keep-alive mission at 1/3, and
  /// only the middle of three shields on. A 50 hit leaves 150, fog alpha 0.25 (50 / 200), the alarm
  /// playing and the beam material added; both alarm and beam are off after 1.2 s. Level 2 shows
  /// the third shield after a data refresh.
  /// </summary>
  [Fact]
  public void P16_RelicLifeFogAlarmShieldsAndSurvivalMission()
  {
    PlayerLevel.getWeapon(WeaponType.relicMaxLife);
    PlayerLevel.setWeapon(WeaponType.relicMaxLife, 1);
    World(M(KeepAliveRelic, 3), M(collectCoins, 5), M(getXTotem, 5));
    var shield = Add<TowerShield>("shield"); shield.shields = "012".Select(n => Child(shield, "s")).ToArray();
    Up(shield); Engine.Frame();
    var life = relic.healt; var fog = relic.fog.GetComponent<ParticleSystem>(); var beam = relic.GetComponent<PiloneFxController>();
    Assert.Equal((200f, 0f, 1 / 3f), (life.getMaxLife(), fog.startColor.a, Mission(KeepAliveRelic)));
    Assert.Equal(new[] { false, true, false }, shield.shields.Select(s => s.activeSelf));
    Shoot(relic, 50, EventBulletApply.relic);
    Assert.Equal((150f, .25f, true, true), (life.life, fog.startColor.a, sfx.alarmeSource.isPlaying, beam.renderer.sharedMaterials.Contains(beam.lightBeam)));
    Engine.Run(1.2f);
    Assert.False(sfx.alarmeSource.isPlaying || beam.renderer.sharedMaterials.Contains(beam.lightBeam));
    PlayerLevel.setWeapon(WeaponType.relicMaxLife, 2);
    DataRefresh.shared().update();
    Assert.Equal(new[] { false, false, true }, shield.shields.Select(s => s.activeSelf));
  }

  /// <summary>
  /// At level 5, with one enemy killed, a relic fall opens the fixit page: 1 wrench needed, time
  /// stopped and the in-game page hidden. Using it restores the relic to 100, drops the level to 2,
  /// removes the other enemy and resumes. A second fall needs 2 wrenches; left alone, the countdown
  /// ends the round, the tower breaks, the score panel opens and the high score of 1 is saved.
  /// </summary>
  [Fact]
  public void P17_FallenRelicIsFixedForDoublingWrenchesOrCountdownEndsTheRound()
  {
    World();
    var nl = Add<NavigationList>("ui"); nl.root = nl.transform;
    var fix = Add<UIFixit>("fixit"); fix.timer = With<UISprite>(fix); fix.amountNeedToUnlock = With<UILabel>(fix); With<TimePause>(fix).pause = true;
    var score = Child(nl, "score").AddComponent<ScorePanelController>(); score.score = With<UILabel>(score);
    score.next = Child(score, "next"); score.hightScore = Child(score, "hs"); score.hightScore.AddComponent<UIWidget>(); score.fxHightScore = Child(score, "fx");
    nl.items = new[] { Page(NavigationPage.ingame, Child(nl, "ingame", true)), Page(NavigationPage.fixit, fix.gameObject, true), Page(NavigationPage.scoreCounter, score.gameObject) };
    nl.currentItem = nl.items[0]; nl.current = nl.items[0].source; Up(nl);
    EnemiseLevel.shared().setLevel(5);
    var a = Spawn(V(5, 5)); var b = Spawn(V(-5, 5));
    Engine.Run(.5f);
    Shoot(a, 99);
    Shoot(relic, 500, EventBulletApply.relic);
    Engine.Run(.1f);
    var fixit = All<UIFixit>().Single();
    Assert.Equal(("1", 0f, false), (fixit.amountNeedToUnlock.text, Time.timeScale, nl.items[0].source.activeSelf));
    fixit.SendMessage("useit");
    Engine.Run(.5f);
    Assert.Equal((2, 100f, 2, 1f), (Wrenches.Shared().getWrenches(), relic.healt.life, Level, Time.timeScale));
    Assert.Equal((false, 1, true), (On(b), LevelProgression.points, nl.current.activeSelf));
    Shoot(relic, 500, EventBulletApply.relic);
    Engine.Run(.1f);
    fixit = All<UIFixit>().Single();
    Assert.Equal("2", fixit.amountNeedToUnlock.text);
    Engine.Run(1.1f);
    Assert.Equal((true, false, false), (EndGameHandler.shared().endGame, Camera.main.GetComponent<CameraMoving>().enabled, (bool)fixit));
    Engine.Run(4.7f);
    Assert.Equal((false, true, true), (relic.tower.activeSelf, relic.towerBreak.activeSelf, On(score)));
    Assert.Equal(1, PlayerPrefs.GetInt("my_hs"));
  }

  /// <summary>
  /// At hero level 3 a kill scores 3. With the multiplier on, the label shows level 6 in red and
  /// the next kill scores 6, giving 9. After the 5 s multiplier interval the label is back to 3 and
  /// a kill adds 3, giving 12.
  /// </summary>
  [Fact]
  public void P18_KillPointsTimesLevelAndMultiplierShowInTheHud()
  {
    HeroLevel.shared().setLevel(3);
    World(M(reachScoreInOneGame, 9), M(collectCoins, 5), M(getXTotem, 5));
    var hud = Add<ScoreAndCoins>("hud"); hud.coins = With<UILabel>(hud); hud.score = With<UILabel>(hud); hud.wrenches = With<UILabel>(hud);
    var lvl = Add<CurrentLevel>("level"); lvl.dico = "currentLevel"; lvl.doubleLabel = true; lvl.label = With<UILabel>(lvl); lvl.multiplier = Color.red;
    var bar = Add<AkUIProgressStreach>("bar"); bar.sprite = With<UIStretch>(bar);
    var done = With<ProgressLevelBar>(bar).completeMessage = Child(bar, "done", true);
    var chunks = Add<ProgressChunck>("chunks"); chunks.activeSpriteName = "on"; chunks.disableSpriteName = "off"; chunks.lockSpriteName = "lock";
    chunks.elements = new[] { 1, 2 }.Select(i => Child(chunks, "c", true).AddComponent<UISlicedSprite>()).ToArray();
    Func<string> sprites = () => string.Join(" ", chunks.elements.Select(c => c.spriteName));
    Up(hud); Up(lvl); Up(bar); Up(chunks);
    var foes = new[] { -4, 0, 4 }.Select(x => Spawn(V(x, 8))).ToArray();
    Engine.Run(.5f);
    Assert.Equal(("Level 3", "0", "3", 0f, "on off"), (lvl.label.text, hud.score.text, hud.wrenches.text, bar.value, sprites()));
    Shoot(foes[0], 99);
    lp.setBoxPointsMultiplier(lp.getWeaponBoxByType(WeaponType.pointMultiplier));
    Assert.Equal(("Level 6", Color.red), (lvl.label.text, lvl.label.color));
    Shoot(foes[1], 99);
    chunks.currentElement = -1;
    Engine.Frame();
    Assert.Equal(("9", 1 / 3f, false, "lock lock"), (hud.score.text, bar.value, done.activeSelf, sprites()));
    Engine.Run(5);
    Assert.Equal("Level 3", lvl.label.text);
    Shoot(foes[2], 99);
    Engine.Frame();
    Assert.Equal("12", hud.score.text);
  }

  /// <summary>
  /// With percent 1 the popper fills the open totem mission of 2 within 4 s. Catching both
  /// completes it, and 3 s later no totem is left.
  /// </summary>
  [Fact]
  public void P19_TotemsPopWhileTheirMissionIsOpenCatchesAdvanceIt()
  {
    World(M(getXTotem, 2), M(collectCoins, 5), M(KeepAliveRelic, 99));
    var totem = Add<OnTotemCatch>("totem"); totem.toHide = totem.gameObject; With<SphereCollider>(totem).isTrigger = true;
    var pool = Add<Pool>("totems"); pool.source = totem.gameObject; pool.copy = 3;
    var popper = Add<PopingTotem>("popper"); popper.totemPool = Up(pool); popper.percent = 1; Up(popper);
    Assert.True(Engine.RunUntil(() => All<OnTotemCatch>().Length == 2, 4));
    foreach (var t in All<OnTotemCatch>())
    {
      hero.transform.position = t.transform.position; Engine.Run(.1f);
      Assert.False(On(t));
    }
    Assert.Equal(1f, Mission(getXTotem));
    Engine.Run(3);
    Assert.Empty(All<OnTotemCatch>());
  }

  /// <summary>
  /// At x 0 the camera uses its own offset (0, 10, -8). At x 8 it uses the plane's offset (10, 10,
  /// 0). At x 6, one unit past the plane at x 5 out of a lerp distance of 2, it sits halfway at (5,
  /// 10, -4). In each case it faces the hero.
  /// </summary>
  [Fact]
  public void P20_CameraFollowsTheHeroBlendingToAPlaneViewpoint()
  {
    World();
    var cm = Camera.main.GetComponent<CameraMoving>();
    var pov = Add<CameraPOV>("side"); pov.normal = Vector3.right; pov.transform.position = V(5, 0);
    pov.mRelativePosition = new Vector3(10, 10, 0); pov.lerpDistance = 2; cm.pov = new[] { Up(pov) };
    foreach (var (x, dx, dz) in new[] { (0f, 0f, -8f), (8, 10, 0), (6, 5, -4) })
    {
      var at = hero.transform.position = new Vector3(x, 1.1f, -10);
      Engine.Run(5);
      Assert.True((cm.transform.position - at - new Vector3(dx, 10, dz)).magnitude < .05f);
      Assert.True(Vector3.Dot(cm.transform.rotation * Vector3.forward, (at - cm.transform.position).normalized) > .999f);
    }
  }

  /// <summary>
  /// A pause page shown while in-game is hidden stops time, hides the controls and freezes enemies.
  /// Time stays stopped while the modal replaces the menu and resumes once both are closed.
  /// </summary>
  [Fact]
  public void P21_PausesStopTimeHideControlsUiCameraCountsRestartReloads()
  {
    World();
    int loads = 0; Engine.RegisterLevel(0, () => loads++);
    var controls = Up(Add<ControllerHandler>("controls")).gameObject;
    var ingame = Up(Add<ControllerSwitcher>("ingame")).gameObject;
    var menu = Add<TimePause>("pause"); menu.pause = true;
    var modal = Add<TimePause>("modal"); modal.pause = true; modal.eType = TimePause.Type.modal;
    var ui = Add<OverlapSwitcher>("ui camera"); var cam = With<Camera>(ui); With<UICamera>(ui); ui.uiRoot = With<UIRoot>(ui); Up(ui);
    var e = Spawn(V(0, 9)); Engine.Run(1);
    ingame.SetActive(false); Up(menu);
    var at = e.transform.position; Engine.Run(1);
    Assert.Equal((false, 0f, at), (controls.activeSelf, Time.timeScale, e.transform.position));
    Up(modal); menu.gameObject.SetActive(false);
    Assert.Equal(0f, Time.timeScale);
    modal.gameObject.SetActive(false); ingame.SetActive(true);
    Assert.Equal((1f, true, false), (Time.timeScale, controls.activeSelf, cam.enabled));
    // activeCam and disableCam are counted: after two activations and one disable the UI camera
    // and root stay on, and only the second disable turns them off.
    ui.activeCam(); ui.activeCam(); ui.disableCam();
    Assert.True(cam.enabled && ui.uiRoot.enabled);
    ui.disableCam();
    Assert.False(cam.enabled || ui.uiRoot.enabled);
    // The restart click reloads level 0 on the next frame, which destroys the relic from the old
    // round.
    Up(Add<EventRestart>("restart")).SendMessage("OnClick");
    Engine.Frame();
    Assert.Equal((1, false), (loads, (bool)relic));
  }

  /// <summary>
  /// Level 0 only boots into level 1. Loading it resets the enemy level from 9 to 1 and starts
  /// paused. Level 1 is built a second time, and by then the cover is filled out and hidden.
  /// </summary>
  [Fact]
  public void P22_BootFirstLoadReloadsCoverOpensMusicByPanelPauseSaves()
  {
    int builds = 0; SoundtrackBox music = null; LoadingScreenController cover = null; UIPanel clip = null;
    Engine.RegisterLevel(0, () => Up(Add<LoadLevel>("boot")));
    Engine.RegisterLevel(1, () =>
    {
      builds++;
      music = Add<SoundtrackBox>("sound"); sfx = With<SoundFxBox>(music); music.source = sfx.source = With<AudioSource>(music);
      music.actionClip = new AudioClip("action", 60); music.pauseClip = new AudioClip("menu", 60); Up(music);
      cover = Add<LoadingScreenController>("cover"); var c = cover.gameObject; cover.loading = Child(cover, "spin", true);
      cover.panel = c.AddComponent<UIPanel>(); cover.background = c.AddComponent<UISprite>(); cover.backgroundStreach = c.AddComponent<UIStretch>();
      cover.logoScale = c.AddComponent<TweenScale>(); cover.logoAlpha = c.AddComponent<TweenAlpha>();
      cover.logoScale.enabled = cover.logoAlpha.enabled = false; cover.logoScale.duration = .4f; Up(cover);
      var nl = Add<NavigationList>("ui"); var main = Child(nl, "main"); main.AddComponent<TimePause>().pause = true;
      var play = Child(nl, "ingame", true); clip = play.AddComponent<UIPanel>(); play.AddComponent<StartGame>().targetScale = nl.transform;
      nl.items = new[] { Page(NavigationPage.main, main), Page(NavigationPage.ingame, play) };
      nl.currentItem = nl.items[1]; nl.current = play; Up(nl);
      var events = Add<AkExternalCoroutine>("events"); With<EndGameHandler>(events); With<AkMonoEvent>(events); With<SceneEvents>(events); With<GCTune>(events); Up(events);
    });
    EnemiseLevel.shared().setLevel(9);
    Application.LoadLevel(0);
    Engine.Run(.1f);
    Assert.Equal((1, 1, 0f, 1), (builds, Application.loadedLevel, Time.timeScale, Level));
    Engine.Run(4.5f);
    Assert.Equal((2, 0f, false), (builds, cover.background.fillAmount, On(cover)));
    Money.Shared().addMoney(5);
    // The application pause is what writes the 5 added coins to money_fortune.
    Engine.SendApplicationPause(true);
    Assert.Equal(5, PlayerPrefs.GetInt("money_fortune"));
    // The main page plays the pause clip, mutes effects and stops time; the in-game page reverses
    // all three.
    Navigation.Open(NavigationPage.main);
    Assert.Equal((music.pauseClip, true, 0f), (music.source.clip, sfx.mute, Time.timeScale));
    Navigation.Open(NavigationPage.ingame);
    Assert.Equal((music.actionClip, false, 1f), (music.source.clip, sfx.mute, Time.timeScale));
    // The in-game panel's clip range shrinks by 0.5 on z over 0.5 s.
    float z = clip.clipRange.z; Engine.Run(.5f);
    Assert.Equal((.5f, false), ((float)Math.Round(z - clip.clipRange.z, 2), On(cover)));
  }

  /// <summary>
  /// The spark pool holds a single copy, so after one spark is taken getFree gives null until the
  /// 0.5 s spark stops and returns itself. The recycling pellet pool of two, with both in use,
  /// hands back one of them deactivated.
  /// </summary>
  [Fact]
  public void P23_PooledFxExpireFullRecyclingPoolFreesOneRealTimeFxRunPaused()
  {
    var sparks = Add<ParticlePool>("sparks"); sparks.type = ParticlePoolType.bulletimpact;
    var fx = Add<ParticleDuration>("spark"); var ps = With<ParticleSystem>(fx); ps.loop = false; ps.startLifetime = .5f;
    sparks.source = fx.gameObject; Up(sparks);
    var pellets = Add<PoolBulletItemRecycle>("pellets"); pellets.copy = 2;
    pellets.source = Add<Rigidbody>("pellet").gameObject; pellets.source.AddComponent<BulletItem>(); Up(pellets);
    var wall = Add<BoxCollider>("wall"); wall.gameObject.layer = Layer.floor; wall.size = new Vector3(1, 4, 1); Up(wall);
    var box = Add<MoveOnCollide>("box"); box.lm = 1 << Layer.floor;
    var spin = Add<AkSpin>("spin"); spin.rotationsPerSecond = new Vector3(0, .25f, 0);
    var glow = Add<AkParticleTimeScaleIgnore>("glow").gameObject.AddComponent<ParticleSystem>();
    Engine.Run(1.1f);
    var spark = ParticlePool.shared(ParticlePoolType.bulletimpact).getFree();
    spark.go.SetActive(true);
    Assert.True(spark.particle.isPlaying && sparks.getFree() == null);
    Engine.Run(.6f);
    Assert.False(On(spark) || spark.particle.isPlaying);
    Assert.Same(spark, sparks.getFree());
    var a = pellets.getFree(); a.go.SetActive(true);
    var b = pellets.getFree(); b.go.SetActive(true);
    var c = pellets.getFree();
    Assert.True((c == a || c == b) && !On(c));
    // The box is activated inside the floor-layer wall at the origin and switches itself off at
    // once; at (5, 0, 0) it stays on.
    Up(box);
    Assert.False(On(box));
    box.transform.position = V(5, 0); Up(box);
    Assert.True(On(box));
    // With AkPause.menu set, the spin still turns about 90 degrees in a second (0.25 turns per
    // second), and the 0.5 s particle still expires.
    AkPause.menu = true;
    Up(spin); Up(glow); glow.Emit(new ParticleSystem.Particle { lifetime = .5f });
    Engine.Run(1);
    Assert.InRange(spin.transform.rotation.eulerAngles.y, 85, 90);
    Assert.Equal(0, glow.particleCount);
  }

  /// <summary>
  /// getValue is linear from 2 at 0 to 12 at 25, so at 5 it gives 2 + 10 × 5 / 25 = 4. With
  /// cicleLevel 2, level 1 picks the early group and level 2 the late one, and a third pop of a
  /// one-copy pool fails.
  /// </summary>
  [Fact]
  public void EnemyLevelRisesCatchesUpCapsDropsAndDrivesWaveValuesAndGroups()
  {
    var be = BE(2, 12);
    Assert.Equal((2f, 4f, 12f), (be.getValue(0), be.getValue(5), be.getValue(25)));
    Func<string, float, float, PopingItemGroup> group = (n, from, to) => { var p = Add<Pool>(n); p.source = Add<Rigidbody>(n).gameObject; return Group(Up(p), from, to); };
    var spawner = Add<PopingRoot>("spawner"); spawner.cicleLevel = 2; spawner.height = 1.1f; spawner.items = new[] { group("early", 0, .4f), group("late", .5f, 1) };
    Up(spawner); Engine.Run(1.1f);
    var level = EnemiseLevel.shared(); int ups = 0; level.levelUp += () => ups++;
    GameObject a, b;
    spawner.manualRun(out a, V(5, 0)); level.up(); spawner.manualRun(out b, V(0, 5));
    Assert.Equal(("early(Clone)", new Vector3(5, 1.1f, 0), "late(Clone)", false, 2), (a.name, a.transform.position, b.name, spawner.manualRun(out b, V(0, 6)), Level));
    HeroLevel.shared().setLevel(10);
    // Below hero level 10 each up adds 2 (3, 5, 7, 9); from there it adds 1.
    Assert.Equal(new[] { 3, 5, 7, 9, 10, 11 }, Enumerable.Range(0, 6).Select(i => { level.up(); return Level; }).ToArray());
    level.setLevel(30);
    // setLevel(30) is capped at 25 and fires levelUp once, bringing ups to 8 after the earlier
    // seven.
    Assert.Equal((25, 1f, 4, 8), (Level, level.getLevelPercent(), LevelProgression.getLevelForEnemise(), ups));
    level.up();
    Assert.Equal((25, 8), (Level, ups));
    // down(2) takes the level from 25 to 21, and each up then adds 1 back to 25. down(20) stops at
    // 1.
    level.down(2);
    Assert.Equal(21, Level);
    Assert.Equal(new[] { 22, 23, 24, 25 }, Enumerable.Range(0, 4).Select(i => { level.up(); return Level; }).ToArray());
    level.down(20);
    Assert.Equal(1, Level);
  }
}
