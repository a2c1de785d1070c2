/*
 * Builds the scene for the play tests: the constructor turns gravity off and stops bullets hitting
 * the hero or each other, and Dispose checks that the engine recorded no exceptions, then puts
 * those physics settings back. World must run before Hero, Box or Enemy. It fills progression, the
 * enemy pool and the pellet, rocket and mine pools, and Hero hands those bullet pools to the
 * hero's weapons. Touch, Hold and Release drive the pads that Pad creates with one simulated
 * finger, running one engine frame per touch phase.
 */
using System;
using UnityEngine;
using Xunit;

// Base of the play tests: a round's shared objects, the hero with its weapons and pads, pooled enemies, the relic, boxes, touches.
public abstract class PlayScene : GameTest
{
    /// <summary>
    /// Set by World; Box edits weapon boxes through it, so it is null until World has run.
    /// </summary>
    protected LevelProgression progression;
    /// <summary>
    /// Template and pool of four enemy copies made by World; Enemy takes free copies from it.
    /// </summary>
    protected Pool enemies;
    /// <summary>
    /// Created at the end of World, so Hero must come after World or its weapons get null pools.
    /// </summary>
    protected PoolBulletItem pellets, rockets, mines;
    protected GameObject drop;

    // No floor: no gravity. The project's layer matrix keeps the hero and bullets apart, and bullets from each other.
    protected PlayScene()
    {
        // Gravity and layer collisions are engine-wide, so Dispose restores them for later tests.
        Physics.gravity = Vector3.zero;
        Physics.IgnoreLayerCollision(Layer.blob, Layer.bullet);
        Physics.IgnoreLayerCollision(Layer.bullet, Layer.bullet);
    }

    public override void Dispose()
    {
        // Fails the test when the engine recorded any exception while it ran.
        Assert.Empty(Engine.Exceptions);
        // Puts back the default downward gravity and turns both ignored layer pairs back on.
        Physics.gravity = new Vector3(0f, -9.81f, 0f);
        Physics.IgnoreLayerCollision(Layer.blob, Layer.bullet, false);
        Physics.IgnoreLayerCollision(Layer.bullet, Layer.bullet, false);
        base.Dispose();
    }

    /// <summary>
    /// Returns the component it was given, so creating, setting up and activating fit in one
    /// expression.
    /// </summary>
    protected static T On<T>(T c) where T : Component { c.gameObject.SetActive(true); return c; }

    /// <summary>
    /// The offset is along the parent's local z axis; Weapon passes 1 to put a muzzle one unit
    /// ahead.
    /// </summary>
    protected static GameObject Child(GameObject parent, string name, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(0, 0, z);
        return go;
    }

    // A box's settings at every level (interval is a bonus's duration, speed its amount); -1 keeps a value.
    protected CFWeaponBox Box(WeaponType t, int amount = -1, float damage = -1, float speed = -1, float interval = -1, float repulsion = -1)
    {
        // The loop writes into the arrays of the box returned here, and that same object is
        // returned.
        CFWeaponBox b = progression.getWeaponBoxByType(t);
        // Every level from 0 to maxLevel - 1 gets the value, so the result does not depend on the
        // player's level.
        for (int i = 0; i < CFWeaponBox.maxLevel; i++)
        {
            // Zero counts as a value: World's repulsion of 0 is written to every level, and only a
            // negative argument leaves a level unchanged.
            if (amount >= 0) b.amount[i] = amount;
            if (damage >= 0) b.damage[i] = damage;
            if (speed >= 0) b.speed[i] = speed;
            if (interval >= 0) b.interval[i] = interval;
            if (repulsion >= 0) b.repulsion[i] = repulsion;
        }
        return b;
    }

    // Sounds, settings (every box at level 0: 5 ammo, damage 1, speed 40, interval 1), missions, products, effect, coin,
    // enemy and bullet pools (warmed up on return, enemies apart from mines), bullet particles, drop button.
    protected void World()
    {
        var sound = Add<SoundFxBox>("sound");
        // One AudioSource is shared by all four sound fields.
        sound.source = sound.alarmeSource = sound.scoreSource = sound.walkingSource = sound.gameObject.AddComponent<AudioSource>();
        On(sound);
        progression = Add<LevelProgression>("progression");
        // One box for each WeaponType value, so getWeaponBoxByType can find every type.
        progression.weaponBox = Array.ConvertAll((WeaponType[])Enum.GetValues(typeof(WeaponType)), t => new CFWeaponBox { type = t });
        progression.enemise = new CFEnemise[0];
        On(progression);
        foreach (CFWeaponBox b in progression.weaponBox)
        {
            // Each box gets amount 5, damage 1, speed 40, interval 1 and repulsion 0 at all
            // levels.
            Box(b.type, 5, 1, 40, 1, 0);
            PlayerLevel.getWeapon(b.type);
            // Sets the player's level for this weapon to 0.
            PlayerLevel.setWeapon(b.type, 0);
        }
        var missions = Add<MissionRoot>("missions");
        missions.missionList = new MissionList[0];
        On(missions);
        On(Add<AkExternalCoroutine>("coroutines"));
        On(Add<AkInApp>("in-app"));
        On(Add<NonConsumableProduct>("products"));
        // One pool per ParticlePoolType, each holding three copies of an effect that lasts 0.5 s.
        foreach (ParticlePoolType t in Enum.GetValues(typeof(ParticlePoolType)))
        {
            var pool = Add<ParticlePool>("pool " + t);
            pool.type = t;
            var fx = Add<ParticleDuration>("fx " + t);
            fx.fixedTime = 0.5f;
            pool.source = fx.gameObject;
            pool.copy = 3;
            On(pool);
        }
        var coins = Add<CoinsPool>("coins");
        coins.source = Add<Coin>("coin").gameObject;
        coins.source.AddComponent<SphereCollider>().isTrigger = true;
        coins.copy = 5;
        On(coins);
        On(Add<BulletParticle>("bullets")).gameObject.AddComponent<ParticleSystem>();
        drop = On(Add<DropBoxUI>("drop")).gameObject;
        // Enemy template: life, enemy layer, rigidbody, capsule, mobility, animation clips, and
        // bullet damage turned on.
        GameObject e = Add<Healt>("enemy").gameObject;
        e.layer = (int)Layers.enemy;
        e.AddComponent<Rigidbody>();
        e.AddComponent<CapsuleCollider>();
        e.AddComponent<BasicMobile>();
        e.AddComponent<PlayerAnimation>().anim = Clips(e);
        e.AddComponent<ELEnemise>().bulletDamage = true;
        enemies = Add<Pool>("enemies");
        enemies.source = e;
        enemies.copy = 4;
        On(enemies);
        // The first run lets the objects activated so far start before the bullet pools exist, and
        // the second run does the same for the bullet pools.
        Engine.Run(1.2f);
        // Trigger radii are 0.3 for pellets, 0.25 for rockets and 1 for mines.
        pellets = Bullets<ShotgunBulletItem>(0.3f);
        rockets = Bullets<RocketItem>(0.25f);
        mines = Bullets<MineItem>(1f);
        Engine.Run(1.2f);
    }

    /// <summary>
    /// Makes a bullet template of type T on the bullet layer, with a kinematic body, a trigger
    /// sphere and a particle system, plus a pool of six copies.
    /// </summary>
    static PoolBulletItem Bullets<T>(float radius) where T : BulletItem
    {
        T b = Add<T>(typeof(T).Name);
        b.gameObject.layer = Layer.bullet;
        b.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        var c = b.gameObject.AddComponent<SphereCollider>();
        c.isTrigger = true;
        c.radius = radius;
        var ps = b.gameObject.AddComponent<ParticleSystem>();
        // The mask holds only the enemy layer bit.
        if (b is RocketItem r) r.mask = 1 << (int)Layers.enemy;
        // The mine is given references to its own trigger and particle system.
        if (b is MineItem m) { m.collider = c; m.ps = ps; }
        var pool = Add<PoolBulletItem>(typeof(T).Name + "s");
        pool.source = b.gameObject;
        pool.copy = 6;
        return On(pool);
    }

    // Clips of 1 s, landing 0.1 s.
    protected static Animation Clips(GameObject go)
    {
        var a = go.AddComponent<Animation>();
        foreach (string n in "idle run run_hand run_hand_2 fired shotgun rocketgun laser minegun landing die impact".Split(' '))
            a.AddClip(new AnimationClip(n, n == "landing" ? 0.1f : 1f), n);
        return a;
    }

    // A stick pad on a screen half (left 0, right 0.5), with the Gesture that turns touches into its events.
    protected static VPadSticky Pad(string name, float anchorX)
    {
        // For anchorX 0.5 this gives anchor (0.5, 0), a 0.5 by 1 surface and a start position of
        // (0.75, 0.25), the middle of the right half a quarter of the way up.
        var pad = Add<VPadSticky>(name);
        pad.back = Child(pad.gameObject, "back").transform;
        pad.front = Child(pad.gameObject, "front").transform;
        pad.anchor = new Vector2(anchorX, 0);
        pad.surface = new Vector2(0.5f, 1);
        pad.startPosition = new Vector2(anchorX + 0.25f, 0.25f);
        // Only the first pad creates a Gesture, and later pads share it.
        if (!UnityEngine.Object.FindObjectOfType(typeof(Gesture))) On(Add<Gesture>("gesture"));
        return On(pad);
    }

    // The hero (speed 10, facing +z) with every weapon (muzzle 1 ahead, gun by default), aim line, move pad (left), fire pad (right).
    protected CTHero Hero(Vector3 at)
    {
        var bm = Add<BasicMobile>("hero");
        GameObject go = bm.gameObject;
        // The constructor stopped this layer from colliding with bullets, so the hero's own shots
        // pass through it.
        go.layer = Layer.blob;
        go.transform.position = at;
        bm.speed = 10;
        bm.isMoving = true;
        go.AddComponent<Rigidbody>();
        go.AddComponent<SphereCollider>().isTrigger = true;
        go.AddComponent<PlayerAnimation>().anim = Clips(go);
        var hero = go.AddComponent<CTHero>();
        hero.levelup = Child(go, "levelup");
        hero.speedTrail = Child(go, "trail");
        hero.startParticle = Child(go, "star");
        go.AddComponent<StoneBuff>();
        go.AddComponent<ESPlayer>();
        var aim = go.AddComponent<TargetHelper>();
        aim.lineRender = go.AddComponent<LineRenderer>();
        aim.length = 30;
        aim.mask = 1 << (int)Layers.enemy;
        // The aim line is drawn at the hero's starting height.
        aim.height = at.y;
        hero.gun = Weapon<WeaponGun>(go, null);
        // The rifle is not stored on the hero, but the group finds it because GetComponents
        // collects every weapon added here.
        Weapon<WeaponRifle>(go, null);
        hero.shotgun = Weapon<WeaponShotgun>(go, pellets);
        hero.laser = Weapon<WeaponsLaser>(go, null);
        hero.rocket = Weapon<WeaponRocket>(go, rockets);
        hero.mine = Weapon<WeaponMine>(go, mines);
        var group = go.AddComponent<WeaponGroup>();
        group.weapons = go.GetComponents<WeaponsBase>();
        // The same right-hand pad fires weapons through the group and is also InputEvents' aiming
        // pad.
        group.firePad = Pad("fire pad", 0.5f);
        var input = go.AddComponent<InputEvents>();
        input.mPadMoving = Pad("move pad", 0);
        input.mPadProj = group.firePad;
        input.mBlob = bm;
        input.mWeapon = group;
        On(bm);
        // One frame lets the hero's components start before the test uses it.
        Engine.Frame();
        return hero;
    }

    static T Weapon<T>(GameObject hero, PoolBulletItem pool) where T : WeaponsBase
    {
        T w = hero.AddComponent<T>();
        // Each weapon gets its own muzzle one unit ahead and a gun child named after its type.
        w.pOut = Child(hero, "muzzle", 1).transform;
        w.gun = Child(hero, typeof(T).Name);
        w.withHelper = true;
        // Only WeaponGun weapons take a pool, and their bullets hit only the enemy layer.
        if (w is WeaponGun g) { g.poolName = ""; g.pool = pool; g.bulletLayerMask = 1 << (int)Layers.enemy; }
        return w;
    }

    // A pooled enemy (capsule, bullet damage on), placed and landed.
    protected ELEnemise Enemy(Vector3 at, float life = 10)
    {
        // Position and life are set before activation, so the enemy starts at that spot with that
        // life.
        GameObject go = enemies.getFree();
        go.transform.position = at;
        go.GetComponent<Healt>().setLife(life);
        go.SetActive(true);
        // 0.12 s of frames lets the enemy settle before it is returned.
        Engine.Run(0.12f);
        return go.GetComponent<ELEnemise>();
    }

    // The relic (its life is the relicMaxLife box's speed) with fog, alarm beam and tower parts.
    protected GPRelic Relic(Vector3 at)
    {
        GameObject go = Add<Healt>("relic").gameObject;
        // Sits on the patreClient layer with a 3 by 3 by 3 box collider.
        go.layer = (int)Layers.patreClient;
        go.transform.position = at;
        go.AddComponent<BoxCollider>().size = new Vector3(3, 3, 3);
        go.AddComponent<PiloneFxController>().renderer = go.AddComponent<MeshRenderer>();
        var relic = go.AddComponent<GPRelic>();
        relic.fog = Child(go, "fog");
        relic.fog.AddComponent<ParticleSystem>();
        relic.tower = Child(go, "tower");
        relic.towerBreak = Child(go, "towerBreak");
        relic.explosion = Child(go, "explosion");
        relic.restoreFx = Child(go, "restoreFx");
        return On(relic);
    }

    // A weapon or bonus box lying at a spot.
    protected static WeaponBox BoxAt(WeaponType t, Vector3 at)
    {
        // A trigger on the bonus layer with a rigidbody, a renderer and a DelayDisable.
        var box = Add<WeaponBox>("box " + t);
        box.type = t;
        box.transform.position = at;
        box.gameObject.layer = Layer.bonus;
        box.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        box.gameObject.AddComponent<Rigidbody>();
        box.gameObject.AddComponent<MeshRenderer>();
        box.gameObject.AddComponent<DelayDisable>();
        return On(box);
    }

    // The bonus box spawner (1 s between tries) with a box of each type, on a ground whose spots lie at the given points.
    protected static BonusBoxSpawn Spawner(Transform player, Vector3[] spots, params WeaponType[] types)
    {
        var ground = Add<SpwanSurface>("ground");
        (ground.mesh, ground.popingSports) = (new Mesh(), Array.ConvertAll(spots, p => { var s = Child(ground.gameObject, "spot").transform; s.position = p; return s; }));
        On(ground);
        var spawn = Add<BonusBoxSpawn>("bonus boxes");
        (spawn.player, spawn.wait, spawn.bonusList) = (player, 1, Add<GameObjectList>("bonus list").gameObject);
        // Each box in the list is made at the origin and deactivated.
        spawn.bonusList.GetComponent<GameObjectList>().items = Array.ConvertAll(types, t => { GameObject g = BoxAt(t, Vector3.zero).gameObject; g.SetActive(false); return g; });
        return On(spawn);
    }

    // One finger (screen pixels), one frame per call; Hold leaves the finger resting at its end.
    protected static void Touch(TouchPhase phase, float x, float y)
    {
        // SetTouches replaces every current touch, and the frame that follows reads this finger in
        // this phase.
        Input.SetTouches(new Touch { position = new Vector2(x, y), phase = phase });
        Engine.Frame();
    }

    protected static void Hold(float x0, float y0, float x1, float y1)
    {
        Touch(TouchPhase.Began, x0, y0);
        Touch(TouchPhase.Moved, x1, y1);
        // No frame runs after this, so every later frame sees a resting finger at (x1, y1) until
        // Release.
        Input.SetTouches(new Touch { position = new Vector2(x1, y1), phase = TouchPhase.Stationary });
    }

    protected static void Release(float x, float y)
    {
        Touch(TouchPhase.Ended, x, y);
        // Clears all touches after the Ended frame, so later frames see no finger.
        Input.SetTouches();
    }
}
