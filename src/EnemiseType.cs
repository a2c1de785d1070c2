/// <summary>
/// Pairs weak and strong with five weapon kinds: gun, rifle, laser, explosion and rocket.
/// </summary>
public enum EnemiseType
{
  weakGun, 
  weakRifle, 
  weakLaser, 
  weakExplosion, 
  weakRocket,
  strongGun, 
  strongRifle, 
  strongLaser, 
  strpmgExplosion, 
  strongRocket 
}
