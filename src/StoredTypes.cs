/// <summary>
/// Wrappers that read and write one key-value storage entry, caching it in memory after the first
/// read. StoredBoolean uses Undefined to mean not yet read, and StoredString uses null for the same
/// purpose, so a missing string becomes an empty string. Their setters save to storage at once and
/// then update the cache.
/// </summary>
class StoredBoolean
{
    protected string key;
    private Trilean _value;

    public StoredBoolean(string key)
    {
        this.key = key;
    }

    public bool value
    {
        get
        {
            if (_value == Trilean.Undefined)
            {
                bool v = KeyValueStorage.shared().getBool(key);
                _value = v ? Trilean.True : Trilean.False;
            }

            return _value == Trilean.True;
        }

        set
        {
            KeyValueStorage.shared().setBool(key, value).save();
            _value = value ? Trilean.True : Trilean.False;
        }
    }
}

class StoredString
{
    protected string key;
    private string _value;

    public StoredString(string key)
    {
        this.key = key;
    }

    public string value
    {
        get
        {
            if (_value == null)
            {
                _value = KeyValueStorage.shared().getString(key, string.Empty);
            }

            return _value;
        }

        set
        {
            KeyValueStorage.shared().setString(key, value).save();
            _value = value;
        }
    }
}
