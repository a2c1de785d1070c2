/// <summary>
/// Holds one string constant for key-value storage, visible within its assembly.
/// </summary>
internal class Settings 
{
    public const string KEY_VALUE_STORAGE_SECRET_KEY = "YOUR_KEY_VALUE_STORAGE_SECRET_KEY";
}
