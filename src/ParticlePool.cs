/*
 * Registers each pool in a static table indexed by its ParticlePoolType so that shared() finds it,
 * with the last pool awakened for a type taking the slot. Type values must stay below the table's
 * 14 slots.
 */
using System;
using UnityEngine;

public class ParticlePool : PoolComponent<ParticleDuration>
{
    private static ParticlePool[] list = new ParticlePool[14];

    public ParticlePoolType type;

    private void Awake()
    {
        ParticlePool.list[(int)this.type] = this;
    }

    public static ParticlePool shared(ParticlePoolType pt)
    {
        return ParticlePool.list[(int)pt];
    }

    /// <summary>
    /// Each of the three values is equally likely: 0 gives blood, 1 bloodHeavy, 2 bloodSimple.
    /// </summary>
    public static ParticlePoolType getRandomBloodType()
    {
        int num = UnityEngine.Random.Range(0, 3);
        if (num == 0)
        {
            return ParticlePoolType.blood;
        }
        if (num == 1)
        {
            return ParticlePoolType.bloodHeavy;
        }
        if (num != 2)
        {
            return ParticlePoolType.bloodSimple;
        }
        return ParticlePoolType.bloodSimple;
    }
}
