/// <summary>
/// Two values, yes and no; yes is the default, zero value.
/// </summary>
public enum UIModalButtonType
{
    yes,
    no
}
