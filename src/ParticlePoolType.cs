// Index into ParticlePool's 14 slots; the blood kinds first, in getRandomBloodType's order.
public enum ParticlePoolType
{
    blood,
    bloodHeavy,
    bloodSimple,
    bulletimpact,
    deadGhost,
    explosion,
    flake,
    particleSmokePuff,
    pickupHeart
}
