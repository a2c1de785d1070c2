/// <summary>
/// Three values in order none, one, two; none is the default.
/// </summary>
public enum WeaponHand
{
    none,
    one,
    two
}
