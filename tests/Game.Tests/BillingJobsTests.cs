/*
 * BillingScene builds a menu scene with the store, the full-screen message and the billing hooks
 * cleared, and the BillingJobsTests cases drive purchases through it by clicking widgets or
 * sending unlock. Each case marks product ids as bought or owned through BillingTestHooks, acts,
 * then checks the message a player would see, through Shown, along with the coin, wrench and
 * storage balances. Pack and Row build the two kinds of shop widget and run one frame so they fill
 * in their texts before anything is asserted. Dispose puts the hooks, network reachability and the
 * static failure event back, so the next case starts from the same state.
 */
using Prime31;
using UnityEngine;
using Xunit;
using T = AkInApp.Product.Type;

// A menu with the store (AkInApp as the scene sets it), the full-screen message and the billing stand-in, unpaid.
public abstract class BillingScene : GameTest
{
    protected UIFullScreenMessage screen;
    protected AkInApp store;
    /// <summary>
    /// Message text at the moment purchaseFailedEvent fired, so a case can see what was on screen
    /// before the error replaced it.
    /// </summary>
    protected string shownAtAnswer;

    protected BillingScene()
    {
        // Clears bought and owned marks that an earlier case may have left.
        BillingTestHooks.reset();
        Localization.instance.currentLanguage = "English";
        On<NavigationList>("navigation");
        screen = Add<UIFullScreenMessage>("message");
        screen.panel = Add<UIPanel>("panel");
        screen.messageLabel = Add<UILabel>("text");
        screen.buttonMessageLabel = Add<UILabel>("ok");
        screen.buttonAnchor = Add<UIAnchor>("anchor");
        screen.button = new GameObject("button");
        screen.switcher = Switcher();
        // Every field is wired before SetActive(true), the point where Unity runs Awake and
        // OnEnable, so those find a complete screen.
        screen.gameObject.SetActive(true);
        GoogleIABManager.purchaseFailedEvent += answered;
        store = Add<AkInApp>("store");
        // androidId, the id with a fixed prefix, is the form the cases hand to markBought and
        // markOwned; unityId is what widgets and storage keys use.
        store.products = new[] { P("coins.pack.1", T.coins, 500, "$0.99"), P("coins.pack.2", T.coins, 2000, "$2.99"),
            P("wrenches.pack.1", T.wrenches, 5, "$0.99"), P("double.coins", T.nonconsumable, 0, "$1.99") };
        store.gameObject.SetActive(true);
    }

    static AkInApp.Product P(string id, T type, int amount, string price) =>
        new AkInApp.Product { unityId = id, type = type, iosId = id, androidId = "com.relic." + id, amount = amount, price = price };

    void answered(string error, int code) => shownAtAnswer = screen.messageLabel.text;

    /// <summary>
    /// Adds and activates at once, so it is used only where nothing must be assigned before the
    /// component starts.
    /// </summary>
    protected static C On<C>(string name, GameObject parent = null) where C : Component
    {
        C c = Add<C>(name, parent);
        c.gameObject.SetActive(true);
        return c;
    }

    protected static OverlapSwitcher Switcher()
    {
        var s = Add<OverlapSwitcher>("camera");
        s.gameObject.AddComponent<UICamera>();
        s.gameObject.AddComponent<Camera>();
        s.uiRoot = s.gameObject.AddComponent<UIRoot>();
        s.gameObject.SetActive(true);
        return s;
    }

    /// <summary>
    /// Null unless the panel object itself is active, so Assert.Null(Shown) means no message is up.
    /// </summary>
    protected string Shown => screen.panel.gameObject.activeSelf ? screen.messageLabel.text : null;

    /// <summary>
    /// Delivers OnClick to the components on the widget's object, as a tap would.
    /// </summary>
    protected static void Click(Component c) => c.gameObject.SendMessage("OnClick");

    // A "get more coins" panel with one pack row: its title, price and buy button.
    protected (UILabel title, UILabel price, UIUnlockInap buy) Pack(string id)
    {
        var panel = Add<UIGetMoreCoins>("getMoreCoins");
        var row = new GameObject("row");
        row.transform.parent = panel.transform;
        var title = On<UILabel>("title", row);
        var price = On<UILabel>("price", row);
        title.text = "title";
        // Placeholder texts; the first case checks that the frame below replaced them with the
        // product's name and price.
        price.text = "buyButton";
        var buy = On<UIUnlockInap>("buy", row);
        panel.items = new[] { new UIGetMoreCoinsItem { unityId = id, gameObject = row } };
        panel.gameObject.SetActive(true);
        Engine.Frame();
        return (title, price, buy);
    }

    // The store's product list with one entry made from its prefab.
    protected UIInapProduct Row(string id)
    {
        var prefabs = new GameObject("prefabs");
        // The holder stays inactive, so the template never runs itself; only the entry the list
        // builds from it does.
        prefabs.SetActive(false);
        var source = On<UIInapProduct>("product", prefabs);
        source.title = Add<UILabel>("title", source.gameObject);
        source.description = Add<UILabel>("description", source.gameObject);
        source.buy = Add<UILabel>("buy", source.gameObject);
        source.sprite = Add<UISprite>("icon", source.gameObject);
        var list = Add<UIInappProductList>("list");
        list.gameObject.AddComponent<UIGrid>();
        list.unityids = new[] { id };
        list.source = source.gameObject;
        list.loader = new GameObject("loader");
        list.gameObject.SetActive(true);
        Engine.Frame();
        // The list hides its loader once its rows are built, which confirms the frame got that
        // far.
        Assert.False(list.loader.activeSelf);
        return list.transform.GetChild(0).GetComponent<UIInapProduct>();
    }

    public override void Dispose()
    {
        // The event is static, so a handler left on it would keep writing into a disposed case.
        GoogleIABManager.purchaseFailedEvent -= answered;
        Assert.Empty(Engine.Exceptions);
        // A case sets NotReachable, and reachability is static, so it is put back for the next
        // one.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        base.Dispose();
        BillingTestHooks.reset();
    }
}

public class BillingJobsTests : BillingScene
{
    [Fact]
    public void M9UnpaidCoinPackShowsContactingStoreThenTheErrorAndCreditsNothing()
    {
        var pack = Pack("coins.pack.1");
        Assert.Equal("500 coins", pack.title.text);
        Assert.Equal("Buy for $0.99", pack.price.text);
        Click(pack.buy);
        // The failure arrives while the waiting text is still shown; only afterwards does the
        // error take its place.
        Assert.Equal("Contacting the store...", shownAtAnswer);
        Assert.Equal("Something went wrong. Please try again.", Shown);
        Assert.Equal(0, Money.Shared().getFortune());
        Assert.False(Money.Shared().haveBoughtFortune);
    }

    [Fact]
    public void M9BoughtCoinAndWrenchPacksAreCreditedOnce()
    {
        // Marked by androidId, the prefixed form built in P.
        BillingTestHooks.markBought("com.relic.coins.pack.1");
        BillingTestHooks.markBought("com.relic.wrenches.pack.1");
        Click(Pack("coins.pack.1").buy);
        Assert.Equal(500, KeyValueStorage.shared().getInt("money_fortune"));
        Assert.True(Money.Shared().haveBoughtFortune);
        Assert.Null(Shown);
        var row = Row("wrenches.pack.1");
        var list = row.transform.parent.gameObject;
        list.SetActive(false);
        list.SetActive(true);
        Engine.Frame();
        // Disabling and re-enabling the list, then a frame, must not add a second row.
        Assert.Equal(1, list.transform.childCount);
        Assert.Equal("A box of 5 wrenches", row.description.text);
        Assert.Equal("$0.99", row.buy.text);
        row.gameObject.SendMessage("unlock");
        // The expected count is the 3 held at start plus the pack's 5, and the coins stay at the
        // 500 from the first pack.
        Assert.Equal(3 + 5, Wrenches.Shared().getWrenches());
        Assert.Equal(500, Money.Shared().getFortune());
    }

    [Fact]
    public void M10ShortfallOfferBuyButtonBuysThePackAndRetriesTheSkip()
    {
        var modal = Add<UIModal>("modal");
        modal.yes = Add<UILabel>("yes");
        modal.yesCenter = Add<UILabel>("yesCenter");
        modal.no = Add<UILabel>("no");
        modal.message = Add<UILabel>("message");
        modal.panel = new GameObject("panel");
        modal.btnYes = new GameObject("btnYes");
        modal.btnNo = new GameObject("btnNo");
        modal.btnYesCenter = new GameObject("btnYesCenter");
        modal.switcher = Switcher();
        modal.gameObject.SetActive(true);
        var yes = Add<UIModalButton>("yesButton");
        yes.modal = modal;
        yes.type = UIModalButtonType.yes;
        yes.gameObject.SetActive(true);
        var root = Add<MissionRoot>("missions");
        root.missionList = new MissionList[0];
        root.gameObject.SetActive(true);
        var skip = Add<UIForceUnlockMission>("skip");
        skip.item = MissionRoot.ItemBase.createWithParam(new MissionParam { type = MissionItem.collectCoins, targetGoal = 50 }, root);
        skip.button = new GameObject("skipButton");
        skip.mainLabel = Add<UILabelStreach>("label");
        skip.gameObject.SetActive(true);
        // The 50 coins are fewer than the 200 the skip costs (see the last assertion), so clicking
        // skip brings up the offer of a pack.
        Money.Shared().addMoney(50, true);
        BillingTestHooks.markBought("com.relic.coins.pack.1");
        Click(skip);
        Click(yes);
        Assert.True(modal.panel.activeSelf);
        // The first yes buys the pack marked above while the modal stays up; the second performs
        // the skip.
        Click(yes);
        Assert.True(skip.item.isCompleted());
        Assert.False(skip.button.activeSelf);
        // 50 held, plus 500 from the pack, minus 200 for the skip, gives 350.
        Assert.Equal(50 + 500 - 200, Money.Shared().getFortune());
    }

    [Fact]
    public void M11DoubleCoinsCountTwoOnlyAfterABoughtUnlockAndANewEnable()
    {
        var root = Add<MissionRoot>("missions");
        root.missionList = new MissionList[0];
        root.gameObject.SetActive(true);
        var doubler = On<NonConsumableProduct>("doubleCoins");
        var row = Row("double.coins");
        row.gameObject.SendMessage("unlock");
        // Not yet bought, so the unlock fails and shows the error.
        Assert.Equal("Something went wrong. Please try again.", Shown);
        Money.Shared().collectCoin();
        Assert.Equal(1, Money.Shared().getFortune());
        BillingTestHooks.markBought("com.relic.double.coins");
        row.gameObject.SendMessage("unlock");
        Assert.True(KeyValueStorage.shared().getBool("iap_unlocked_double.coins"));
        Assert.Null(Shown);
        doubler.gameObject.SetActive(false);
        // Toggling re-enables the doubler, which is when it picks up the unlock; the case's name
        // says coins count two only after this.
        doubler.gameObject.SetActive(true);
        Money.Shared().collectCoin();
        // 1 from before plus 2 for the doubled coin.
        Assert.Equal(1 + 2, Money.Shared().getFortune());
    }

    [Fact]
    public void M12RestoreFindsNothingThenUnlocksAnOwnedDoubleCoins()
    {
        var restore = On<UIInappRestoreTransaction>("restore");
        Click(restore);
        // Nothing owned yet, so restore reports nothing.
        Assert.Equal("No purchase to restore.", Shown);
        BillingTestHooks.markOwned("com.relic.double.coins");
        Click(restore);
        Assert.Equal("Your purchases have been restored.", Shown);
        // The restore unlocks through the store's processor, which is keyed by unityId.
        Assert.True(store.processor.isUnlock("double.coins"));
    }

    [Fact]
    public void BillingErrorsAlreadyOwnedAndNoNetworkUnlockAndCreditNothing()
    {
        var buy = On<UIUnlockInap>("buy");
        buy.unityId = "double.coins";
        BillingTestHooks.markOwned("com.relic.double.coins");
        Click(buy);
        Assert.Equal("You already own this item.", Shown);
        // An owned item gives the owned error and is not unlocked by this buy.
        Assert.False(store.processor.isUnlock("double.coins"));
        // Offline, even a product marked bought fails with the network message and credits
        // nothing.
        Application.internetReachability = NetworkReachability.NotReachable;
        BillingTestHooks.markBought("com.relic.coins.pack.1");
        buy.unityId = "coins.pack.1";
        Click(buy);
        Assert.Equal("No network connection. Please try again later.", Shown);
        Assert.Equal(0, Money.Shared().getFortune());
    }
}
