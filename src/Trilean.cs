// Undefined is the default, meaning "not loaded yet" for StoredBoolean.
public enum Trilean
{
    Undefined = 0,
    True,
    False
}
