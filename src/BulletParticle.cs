/*
 * Simulates bullets as single particles instead of GameObjects. EmitParticle raycasts to find the
 * hit in advance, emits a particle whose lifetime equals the travel time, and starts a coroutine
 * on the scene instance that applies the hit when that time has passed. A static counter limits
 * how many delayed hits are pending. Past that limit, hits are applied at once with no visible
 * particle. Awake must have set instance before anything is emitted, because the coroutine and
 * defaultPs both depend on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletParticle : MonoBehaviour
{
    private const int maxCap = 10;
    /// <summary>
    /// Budget of pending delayed hits. It is decremented on emit and restored, clamped at maxCap,
    /// when each hit lands.
    /// </summary>
    public static int currentCap = maxCap;
    public static BulletParticle instance { get; protected set; }
    private static ParticleSystem _defaultPs;
    private static ParticleSystem.Particle p = new ParticleSystem.Particle();

    public static ParticleSystem defaultPs
    {
        get
        {
            if (_defaultPs == null)
                _defaultPs = instance.GetComponent<ParticleSystem>();
            return _defaultPs;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public static void EmitParticle(ParticleSystem ps, Vector3 position, Vector3 dir, float speed, LayerMask mask, EventBullet eb, bool ignoreCap = false)
    {
        RaycastHit hitInfo;
        // The ray starts 1.75 units behind the muzzle so that a surface very close to it is still
        // detected.
        if (Physics.Raycast(position - dir * 1.75f, dir, out hitInfo, Mathf.Infinity, mask))
        {
            // The counter has to drop below zero, not just reach it. Starting from 10, eleven
            // particles can be pending before hits become instant.
            if (currentCap < 0 && !ignoreCap)
            {
                onCollision(hitInfo.collider, dir, hitInfo.point, eb);
            }
            else
            {
                if (!ignoreCap)
                    currentCap--;

                speed *= 1;
                // Distance is measured from the muzzle by taking off the 1.75 back-offset. For
                // example, a hit at ray distance 21.75 with speed 40 gives distance 20 and a delay
                // of 0.5 s, and that delay is used as the particle's lifetime.
                float distance = hitInfo.distance - 1.75f;
                float delay = distance / speed;
                ParticleSystem.Particle p = new ParticleSystem.Particle();

                float angle = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
                p.position = position;
                p.velocity = dir * speed;
                p.lifetime = delay;
                p.startLifetime = delay;
                p.size = 1f;
                p.rotation = angle - 90;
                p.angularVelocity = 0;
                p.color = Color.white;
                p.randomSeed = 5;

                ps.Emit(p);
                // The collider, point and direction are captured now, so the delayed hit uses
                // where the target was when the shot was fired.
                instance.StartCoroutine(onCollision(delay, hitInfo.collider, dir, hitInfo.point, eb, ignoreCap));
            }
        }
    }

    /// <summary>
    /// Waits out the flight time and gives back one unit of the cap before applying the hit. Shots
    /// that ignored the cap give nothing back because they took nothing.
    /// </summary>
    static IEnumerator onCollision(float delay, Collider other, Vector3 dir, Vector3 hit, EventBullet eb, bool ignoreCap)
    {
        yield return new WaitForSeconds(delay);
        if (!ignoreCap)
        {
            currentCap++;
            if (currentCap > maxCap)
            {
                currentCap = maxCap;
            }
        }
        onCollision(other, dir, hit, eb);
    }

    static void onCollision(Collider other, Vector3 dir, Vector3 hit, EventBullet eb)
    {
        if (other != null)
        {

            // The event's apply field decides where the hit is reported: to the relic directly, or
            // to the EventsListener on the hit object.
            if (eb.apply == EventBulletApply.relic)
            {
                eb.repulsionDir = dir;
                GPRelic.Shared().onEventBullet(eb);
            }
            else
            {
                EventsListener el = other.GetComponent<EventsListener>();
                if (el)
                {
                    eb.repulsionDir = dir;
                    el.Raise(eb);
                }
            }

            int otherLayer = other.gameObject.layer;

            if (otherLayer != (int)Layers.enemy)
            {
                ParticleDuration pd = ParticlePool.shared(ParticlePoolType.bulletimpact).getFree();
                if (pd)
                {
                    pd.tr.rotation = Quaternion.LookRotation(dir);
                    pd.tr.position = hit;
                    pd.go.SetActive(true);
                }
            }
            
            switch (otherLayer)
            {
                case (int)Layers.enemy:
                    SoundFxBox.Shared().playFleshJuicyImpact(hit);
                    break;
                default:
                    SoundFxBox.Shared().playWallImpact(hit);
                    break;
            }
        }
    }
}
