/*
 * Drives a single projectile that is launched, moved, and then turned into a hit on whatever it
 * reaches. There are two ways to launch it. launch only sets the direction and speed, and the
 * bullet moves by itself each frame only when its Rigidbody is kinematic. launchWithContactInfo is
 * given a contact point and collider that are already known, and it resolves the hit on a timer
 * instead of waiting for a trigger. Both paths end in OnBulletCollision, which sends the shared
 * EventBullet, spawns an impact effect, plays a sound and deactivates the bullet so it can be
 * reused.
 */
using UnityEngine;

public class BulletItem : MonoBehaviour
{
    private const float MAX_DISTANCE = 500f;

    private Vector3 contactPoint;
    private Vector3 origin;
    /// <summary>
    /// Direction of travel; launchWithContactInfo stores it normalized, but launch stores it
    /// exactly as given.
    /// </summary>
    protected Vector3 dir;

    public EventBullet eb;
    public Rigidbody rb;
    private Transform _tr;
    private GameObject _go;
    private bool kinematicMove;
    protected int phyLayer;
    private bool withContactInfo;
    /// <summary>
    /// Seconds left until the known contact point is reached; counted down in Update.
    /// </summary>
    private float impactTime;
    protected float speed;
    private Collider colliderInfo;

    public Transform tr
    {
        get
        {
            if (_tr == null)
                _tr = transform;
            return _tr;
        }
    }

    public GameObject go
    {
        get
        {
            if (_go == null)
                _go = gameObject;
            return _go;
        }
    }

    /// <summary>
    /// Builds the event this bullet carries, with a default damage of 1 aimed at the relic. It also
    /// caches whether the Rigidbody is kinematic, which decides whether Update moves the bullet by
    /// hand.
    /// </summary>
    protected virtual void Awake()
    {
        eb = new EventBullet();
        eb.damage = 1;
        eb.gameObject = gameObject;
        eb.apply = EventBulletApply.relic;

        rb = GetComponent<Rigidbody>();
        kinematicMove = rb.isKinematic;
        phyLayer = eb.gameObject.layer;
    }

    protected virtual void OnDisable()
    {
        if (rb)
        {
            rb.Sleep();
        }
    }

    public virtual void launchWithContactInfo(Vector3 dir, float speed, Vector3 contactPoint, Collider other)
    {
        // Normalizing first keeps the travel per frame equal to speed, so impactTime matches the
        // real flight. For example, a contact 20 units away at speed 40 is reached in 0.5 s.
        dir = dir.normalized;
        tr.rotation = BasicMobile.RotateTowards(dir);
        this.dir = dir;
        origin = tr.position;
        float distance = (contactPoint - origin).magnitude;
        impactTime = distance / speed;
        this.speed = speed;
        this.colliderInfo = other;
        this.withContactInfo = true;
        this.contactPoint = contactPoint;
    }

    /// <summary>
    /// With contact info, the bullet moves and, once impactTime drops below zero, hits the stored
    /// collider even if no trigger fired. Otherwise only kinematic bullets are moved here.
    /// </summary>
    protected void Update()
    {
        if (withContactInfo)
        {
            tr.position += dir * speed * Time.deltaTime;
            impactTime -= Time.deltaTime;
            if (impactTime < 0)
            {
                OnBulletCollision(colliderInfo);
            }
        }
        else if (kinematicMove)
        {
            tr.position += dir * speed * Time.deltaTime;
        }
    }

    /// <summary>
    /// Clears withContactInfo so that Update stops counting down and the impact effect is placed
    /// relative to the bullet instead of a stored point.
    /// </summary>
    public virtual void launch(Vector3 dir, float speed)
    {
        this.dir = dir;

        origin = tr.position;
        this.speed = speed;
        tr.rotation = BasicMobile.RotateTowards(dir);
        withContactInfo = false;
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        OnBulletCollision(other);
    }

    protected virtual void OnBulletCollision(Collider other)
    {
        // A null collider, such as when a contact-info launch had no collider, just recycles the
        // bullet with no event, effect or sound.
        if (other == null)
        {
            eb.gameObject.SetActive(false);
            return;
        }
        // Bullets on the patreClient layer report straight to the relic. All others notify the
        // EventsListener on the object they hit, if it has one.
        if (eb.gameObject.layer == (int)Layers.patreClient)
        {
            eb.repulsionDir = dir;
            GPRelic.Shared().onEventBullet(eb);
        } else {
            EventsListener el = other.GetComponent<EventsListener>();
            if (el)
            {
                eb.repulsionDir = dir;
                el.Raise(eb);
            }
        }

        int otherLayer = other.gameObject.layer;

        // Enemies get no impact effect. Other surfaces get one placed at the known contact point
        // or 0.25 units back along the path.
        if (otherLayer != (int)Layers.enemy)
        {
            ParticleDuration pd = ParticlePool.shared(ParticlePoolType.bulletimpact).getFree();
            if (pd)
            {
                pd.tr.rotation = Quaternion.LookRotation(dir);
                pd.tr.position = withContactInfo ? contactPoint : tr.position - (dir * 0.25f);
                pd.go.SetActive(true);
            }
        }

        if (rb)
        {
            rb.Sleep();
        }

        // Deactivation returns the bullet to its pool. The sound after it still uses the last
        // position.
        eb.gameObject.SetActive(false);

        switch (otherLayer)
        {
            case (int)Layers.enemy:
                SoundFxBox.Shared().playFleshJuicyImpact(tr.position);
                break;
            default:
                SoundFxBox.Shared().playWallImpact(tr.position);
                break;
        }
    }
}
