/// <summary>
/// Two values, interval and burst; interval is the default, zero value.
/// </summary>
public enum PopingStep
{
    interval,
    burst
}
