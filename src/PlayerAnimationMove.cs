/// <summary>
/// Two values, idle and run; idle is the default, zero value.
/// </summary>
public enum PlayerAnimationMove
{
    idle,
    run
}
