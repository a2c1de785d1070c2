/*
 * Deactivates a pooled effect object after a delay. With fixedTime above zero it just waits that
 * many seconds. Otherwise it plays the ParticleSystem found in Awake and, unless that system
 * loops, waits its startLifetime before deactivating. OnDisable stops the particles, so each reuse
 * starts with a fresh Play.
 */
using System.Collections;
using UnityEngine;

public class ParticleDuration : MonoBehaviour
{
    public ParticleSystem particle;

    public float fixedTime;

    public PartuceDurationType eType;

    private Transform _tr;

    private GameObject _go;

    public Transform tr
    {
        get
        {
            if (null == this._tr)
            {
                this._tr = base.transform;
            }
            return this._tr;
        }

        set
        {
            this._tr = value;
        }
    }

    public GameObject go
    {
        get
        {
            if (null == this._go)
            {
                this._go = base.gameObject;
            }
            return this._go;
        }

        set
        {
            this._go = value;
        }
    }

    private void Awake()
    {
        // With fixedTime set, particle keeps its Inspector value, and OnDisable stops it only if
        // one is assigned.
        if (this.fixedTime == 0f)
        {
            this.particle = base.GetComponent<ParticleSystem>();
        }
    }

    private void OnEnable()
    {
        if (this.fixedTime > 0f)
        {
            base.StartCoroutine(this.waitAndDisable(this.fixedTime));
            return;
        }
        this.particle.Play();
        if (!this.particle.loop)
        {
            // A looping system stays active until something else disables the object.
            base.StartCoroutine(this.waitAndDisable(this.particle.startLifetime));
        }
    }

    private IEnumerator waitAndDisable(float time)
    {
        yield return new WaitForSeconds(time);
        this.go.SetActive(false);
        yield break;
    }

    private void OnDisable()
    {
        if (this.particle)
        {
            this.particle.Stop();
        }
    }
}
