using UnityEngine;

/// <summary>
/// Tracks the player's coin balance. The balance is loaded from key-value storage the first time it
/// is read and cached in memory afterwards. Changes are held in memory until save runs, which
/// happens after a purchase or a spend and whenever a panel opens or the app pauses, because the
/// constructor subscribes to those events. The lazily created singleton therefore keeps these
/// subscriptions for the lifetime of the app. Flags for a real-money purchase and the one-time
/// Facebook bonus are stored as soon as they are set.
/// </summary>
public class Money 
{
    private const string keyFortune = "money_fortune";
    private const string moneyBought = "money_bb";
    private const string moneyFbBonus = "money_fb_bonus";

    public delegate void onFortuneChangeDel();
    public onFortuneChangeDel onFortuneChange;

    /// <summary>
    /// -1 means the balance has not been loaded yet. The first read replaces it with the stored
    /// value, or 0 if nothing is stored.
    /// </summary>
    private int _fortune = -1;
    private bool _haveBoughtFortuneInit;
    private bool _haveBoughtFortune;                            // si compro por real
    private bool _haveUnlockFacebookRewardInit;
    private bool _haveUnlockFacebookReward;

    private int collectedCoins = 0;

    public Money()
    {
        NavigationList.onPanelOpen += onPanelChange;
        AkMonoEvent.onApplicationPause += onAppPause;
    }

    public int fortune
    {
        get
        {
            if (_fortune == -1)
            {
                _fortune = KeyValueStorage.shared().getInt(keyFortune, 0);
            }
            return _fortune;
        }
        set
        {
            // Only the cache is updated; the change reaches storage on the next save.
            _fortune = value;
        }
    }

    public bool haveBoughtFortune
    {
        get
        {
            if (!_haveBoughtFortuneInit)
            {
                _haveBoughtFortuneInit = true;
                _haveBoughtFortune = KeyValueStorage.shared().getBool(moneyBought);
            }
            return _haveBoughtFortune;
        }
        set
        {
            _haveBoughtFortuneInit = true;
            _haveBoughtFortune = value;
            KeyValueStorage.shared().setBool(moneyBought, value);
        }
    }


    public bool haveUnlockFacebookReward
    {
        get
        {
            if (!_haveUnlockFacebookRewardInit)
            {
                _haveUnlockFacebookRewardInit = true;
                _haveUnlockFacebookReward = KeyValueStorage.shared().getBool(moneyFbBonus);
            }
            return _haveUnlockFacebookReward;
        }
        set
        {
            _haveUnlockFacebookRewardInit = true;
            _haveUnlockFacebookReward = value;
            KeyValueStorage.shared().setBool(moneyFbBonus, value);
        }
    }

    private void onPanelChange(NavigationList.Item i)
    {
        save();
    }

    private void onAppPause(bool pause)
    {
        save();
    }

    private static Money instance = null;

    public static Money Shared()
    {
        if (instance == null)
        {
            instance = new Money();
        }
        return instance;
    }

    public int getFortune()
    {
        return fortune;
    }

    /// <summary>
    /// Listeners are told about the new balance before the optional save.
    /// </summary>
    public void addMoney(int money, bool save = false)
    {
        fortune += money;
        fortuneChange();
        if (save)
        {
            this.save();
        }
    }

    public void save()
    {
        KeyValueStorage.shared().setInt(keyFortune, fortune).save();
    }

    public void addBuyMoney(int money)
    {
        addMoney(money, true);
        haveBoughtFortune = true;
    }

    /// <summary>
    /// Each coin is worth 2 when the double-coins product is owned, otherwise 1. The same amount
    /// goes to both coin mission counters, the per-session total and the balance. The balance is
    /// not saved here.
    /// </summary>
    public void collectCoin()
    {
        int i = NonConsumableProduct.Shared().doubleCoins ? 2 : 1;
        MissionRoot.Shared().eachItem(obj =>
        {
            if (obj.param.type == MissionItem.collectCoins)
            {
                ((MissionRoot.ItemIterator)obj).inc(i);
            }
            if (obj.param.type == MissionItem.collectionCoinsInOneGame)
            {
                ((MissionRoot.ItemIterator)obj).inc(i);
            }
        });

        // Coins collected since the last resetCollectedCoins, separate from the stored balance.
        collectedCoins += i;

        addMoney(i, false);
    }

    public void resetCollectedCoins()
    {
        collectedCoins = 0;
    }

    public int getCollectedCoins()
    {
        return collectedCoins;
    }

    /// <summary>
    /// Refuses without changing anything if the balance would go negative. For example, 30 coins
    /// cannot spend 50. A successful spend is saved right away.
    /// </summary>
    public bool spend(int amount)
    {
        int newFortune = fortune - amount;
        if (newFortune < 0)
        {
            return false;
        }
        fortune = newFortune;
        save();
        fortuneChange();
        return true;
    }

    private void fortuneChange()
    {
        if (onFortuneChange != null)
        {
            onFortuneChange();
        }
    }

    /// <summary>
    /// Grants the bonus only the first time. The unlocked flag is stored, and the coins wait for
    /// the next save.
    /// </summary>
    public bool unlockFacebookCoinsBonus(int amount)
    {
        if (!haveUnlockFacebookReward)
        {
            haveUnlockFacebookReward = true;
            addMoney(amount, false);
            fortuneChange();
            return true;
        }
        return false;
    }
}
