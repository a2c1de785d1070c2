/// <summary>
/// Counts the player's wrenches in key-value storage and writes every change at once. Players with
/// no stored value start with 3 wrenches. use refuses to go below zero and reports whether it
/// succeeded. A separate static cost, which is not persisted, starts at 1 and doubles with each
/// incWrenches, giving 1, 2, 4 and so on up to a cap of 256, until resetUse sets it back to 1.
/// </summary>
public class Wrenches 
{
    private const int defaultWrench = 3;
    private const string key = "wrenches_key";
    private static Wrenches instance = null;
    private int _number = -1;
    private static int wrenchesUse = 1;

    public static Wrenches Shared()
    {
        if (instance == null)
        {
            instance = new Wrenches();
        }
        return instance;
    }

    int number
    {
        get
        {
            if (_number == -1)
            {
                int n = KeyValueStorage.shared().getInt(key, -1);
                if (n == -1)
                {
                    n = defaultWrench;
                }
                _number = n;
            }

            return _number;
        }

        set
        {
            _number = value;
            KeyValueStorage.shared().setInt(key, value).save();
        }
    }

    public int getWrenches()
    {
        return number;
    }

    public void addWrenches(int amount)
    {
        int current = getWrenches();
        current += amount;
        number = current;
    }

    public bool use(int amount = 1)
    {
        int current = getWrenches();
        int n = current - amount;
        if (n < 0)
        {
            return false;
        }
        number = n;
        return true;
    }

    public void resetUse()
    {
        wrenchesUse = 1;
    }

    public int getWrenchesNeed()
    {
        return wrenchesUse;
    }

    public void incWrenches()
    {
        int t = wrenchesUse;
        wrenchesUse = t + t;
        if (wrenchesUse > 256)
        {
            wrenchesUse = 256;
        }
    }
}
