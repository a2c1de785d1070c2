// Names equal the hand animation clips played by PlayerAnimation.
public enum PlayerAnimationFired
{
    none,
    fired,
    shotgun,
    rocketgun,
    laser,
    minegun
}
