// The first ten follow WeaponBox.WeaponTypeName by index; the names are storage and localization keys.
public enum WeaponType
{
    gun,
    rifle,
    shotgun,
    laser,
    rocket,
    mine,
    speed,
    relicAddLife,
    pointMultiplier,
    relicMaxLife,
    bulletgun,
    wrenches
}
