/*
 * Builds menu scene objects in a shared abstract base and then checks how the menus behave. The
 * objects are a UI camera switcher, a modal, a navigation list with a gold widget, a full-screen
 * message, shop rows and store products. The tests cover navigation history and Escape handling,
 * modal callbacks, full-screen blocking, localization, volume sliders, balance widgets, upgrades
 * and pack offers, and hero and weapon levels. Each builder wires its references first and
 * activates the GameObject last. Nav and Shop store what they build in the protected fields nav,
 * gold and rows, so Nav must run before Panel or any gold or history assertion.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Menu scene pieces built as the scene holds them: UI camera switcher, modal, navigation, overlay, shop.
public abstract class MenuTest : GameTest
{
    /// <summary>
    /// The language lives on the static Localization.instance, and M4 switches it to French, so it
    /// is reset here before the base teardown.
    /// </summary>
    public override void Dispose() { Localization.instance.currentLanguage = "English"; base.Dispose(); }

    /// <summary>
    /// Parents the new object only when a parent is given, then applies the active flag. Navigation
    /// panels pass false, so only the page made current is visible.
    /// </summary>
    protected static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Activates the label's own object, so activeSelf on a label is true even while its parent
    /// panel is hidden. M3 relies on this for messageLabel.
    /// </summary>
    protected static UILabel Label(GameObject parent, string name = "label")
    {
        var l = Add<UILabel>(name, parent);
        l.gameObject.SetActive(true);
        return l;
    }

    /// <summary>
    /// The UICamera and the Camera share one object. Tests read
    /// GetComponent&lt;Camera&gt;().enabled to see whether the UI camera is on: M2 expects it on
    /// while the modal is open and off after it closes.
    /// </summary>
    protected static OverlapSwitcher Switcher()
    {
        var s = Add<OverlapSwitcher>("uiCamera");
        s.gameObject.AddComponent<UICamera>();
        s.gameObject.AddComponent<Camera>();
        s.uiRoot = Go("uiRoot").AddComponent<UIRoot>();
        s.gameObject.SetActive(true);
        return s;
    }

    /// <summary>
    /// The panel starts inactive, so the modal is hidden until UIModal.Open shows it.
    /// </summary>
    protected static UIModal Modal()
    {
        var m = Add<UIModal>("modal");
        m.switcher = Switcher();
        m.panel = Go("panel", m.gameObject, false);
        m.message = Label(m.panel, "message");
        // Each out argument writes the button's label straight into the modal's field.
        // btnYesCenter is the single-button layout that the two-argument Open is expected to show.
        m.btnYes = ModalButton(m, UIModalButtonType.yes, out m.yes);
        m.btnNo = ModalButton(m, UIModalButtonType.no, out m.no);
        m.btnYesCenter = ModalButton(m, UIModalButtonType.yes, out m.yesCenter);
        m.gameObject.SetActive(true);
        return m;
    }

    /// <summary>
    /// Two buttons share the yes type, so two objects get the same name. They are told apart only
    /// by the modal fields they are stored in.
    /// </summary>
    static GameObject ModalButton(UIModal m, UIModalButtonType type, out UILabel label)
    {
        var b = Add<UIModalButton>("btn" + type, m.panel);
        b.type = type;
        b.modal = m;
        b.gameObject.SetActive(true);
        label = Label(b.gameObject);
        return b.gameObject;
    }

    /// <summary>
    /// Set by Nav; Panel dereferences it, so calling Panel before Nav throws.
    /// </summary>
    protected NavigationList nav;
    protected GoldWidgetController gold;

    // Panels main, ingame (current), pause enablable; shop an instance prefab; a gold widget shown on main and shop.
    protected NavigationList Nav()
    {
        Add<EndGameHandler>("endGame").gameObject.SetActive(true);
        nav = Add<NavigationList>("navigation");
        nav.root = Go("panels").transform;
        // Instance pages get no parent and act as templates kept outside the root. Enablable pages
        // are created under nav.root. All start inactive. M1 expects opening shop to make a
        // separate live object under nav.root, which Back destroys.
        NavigationList.Item Item(NavigationPage p, NavigationList.Item.Type t) => new NavigationList.Item
            { page = p, type = t, source = Go(p.ToString(), t == NavigationList.Item.Type.instance ? null : nav.root.gameObject, false) };
        nav.items = new[] { Item(NavigationPage.main, NavigationList.Item.Type.enablable), Item(NavigationPage.ingame, NavigationList.Item.Type.enablable),
            Item(NavigationPage.shop, NavigationList.Item.Type.instance), Item(NavigationPage.pause, NavigationList.Item.Type.enablable) };
        // Index 1 is the ingame item, so every navigation test starts on the ingame panel with
        // that panel active.
        nav.currentItem = nav.items[1];
        nav.current = Panel(NavigationPage.ingame);
        nav.current.SetActive(true);
        gold = Add<GoldWidgetController>("goldWidget");
        // M7 expects gold.target to be active on shop and inactive on pause, matching this page
        // list.
        gold.pages = new[] { NavigationPage.main, NavigationPage.shop };
        Go("coins", gold.gameObject, false);
        gold.gameObject.SetActive(true);
        nav.gameObject.SetActive(true);
        return nav;
    }

    /// <summary>
    /// Returns the first item's source. For the instance page shop this is the template, not the
    /// live copy, which is why M1 reads nav.current instead.
    /// </summary>
    protected GameObject Panel(NavigationPage p) => nav.items.First(i => i.page == p).source;

    /// <summary>
    /// Makes a fresh Navigation button on each call and sends it OnClick, just as a click on a menu
    /// button would.
    /// </summary>
    protected static void Click(NavigationPage page)
    {
        var b = Add<Navigation>("to" + page);
        b.page = page;
        b.gameObject.SetActive(true);
        b.gameObject.SendMessage("OnClick");
    }

    /// <summary>
    /// The Escape press is only acted on during a frame, so one Engine.Frame follows it. Every Back
    /// assertion reads the state after that frame.
    /// </summary>
    protected static void Back()
    {
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
    }

    protected static UIFullScreenMessage FullScreen()
    {
        var f = Add<UIFullScreenMessage>("fullScreen");
        f.switcher = Switcher();
        f.panel = Add<UIPanel>("panel", f.gameObject);
        f.messageLabel = Label(f.panel.gameObject, "message");
        // The button starts active. M3 expects setMessage to hide it and noConnectionMessage to
        // show it again.
        f.button = Go("button", f.panel.gameObject);
        f.buttonMessageLabel = Label(f.button);
        f.buttonAnchor = f.button.AddComponent<UIAnchor>();
        f.gameObject.SetActive(true);
        return f;
    }

    protected ItemUI[] rows;

    // Shop rows for rifle and shotgun, each with its upgrade button; mission list empty; a data view listening.
    protected ItemUI[] Shop()
    {
        var mission = Add<MissionRoot>("missions");
        // An empty mission array gives the shop no missions to list. The no-op change listener
        // gives the data view a subscriber without side effects.
        mission.missionList = new MissionList[0];
        mission.gameObject.SetActive(true);
        DataRefresh.shared().change += () => { };
        var weapons = Add<GameObjectList>("weapons");
        // One WeaponBox per type, in rifle then shotgun order. M8 expects rows in the same order.
        weapons.items = new[] { WeaponType.rifle, WeaponType.shotgun }.Select(t =>
        {
            var w = Add<WeaponBox>(t.ToString());
            w.type = t;
            return w.gameObject;
        }).ToArray();
        var list = Add<WeaponList>("weaponList");
        list.source = weapons.gameObject;
        list.gameObject.SetActive(true);

        // This row is a template created outside the shop object, so it is not among the children
        // that GetComponentsInChildren returns.
        var row = Add<ItemUI>("row");
        row.weaponHandler = Go("handler", row.gameObject).transform;
        row.price = Label(row.gameObject, "price");
        row.itemName = Label(row.gameObject, "name");
        row.itemDescription = Label(row.gameObject, "description");
        row.slider = Add<ProgressChunck>("slider", row.gameObject);
        row.slider.elements = new UISlicedSprite[0];
        row.stretch = row.gameObject.AddComponent<UIStretch>();
        row.background = row.gameObject.AddComponent<UISprite>();
        row.lockGo = Go("lock", row.gameObject);
        var up = Add<UpgradeItem>("upgrade", row.gameObject);
        up.item = row;
        row.upgradeButton = up.gameObject;

        var shop = Add<LoadItemOnChilde>("shop");
        shop.source = row.gameObject;
        // Requests one cloned row per listed type, giving two rows.
        shop.type = new[] { WeaponType.rifle, WeaponType.shotgun };
        shop.gameObject.SetActive(true);
        // Clones appear only after a frame. Without this call, rows would be read before they
        // exist.
        Engine.Frame();
        return rows = shop.GetComponentsInChildren<ItemUI>();
    }

    protected static AkInApp Store()
    {
        var store = Add<AkInApp>("store");
        AkInApp.Product Pack(string id, AkInApp.Product.Type t, int amount, string price) =>
            new AkInApp.Product { unityId = id, androidId = id, iosId = id, type = t, amount = amount, price = price };
        // The list is not sorted by amount, so the tests show that choosing a pack goes by amount,
        // not by list order. Coins need 40 → the 40 pack, 41 → the 60 pack, 501 → none. The wrench
        // pack is never picked for coins.
        store.products = new[] {
            Pack("coins.pack.2", AkInApp.Product.Type.coins, 500, "$4.99"), Pack("coins.pack.1", AkInApp.Product.Type.coins, 60, "$0.99"),
            Pack("wrenches.pack.1", AkInApp.Product.Type.wrenches, 60, "$0.49"), Pack("coins.pack.0", AkInApp.Product.Type.coins, 40, "$0.49") };
        store.gameObject.SetActive(true);
        return store;
    }
}

public class MenuTests : MenuTest
{
    [Fact]
    public void M1_ClickReplacesThePanelEscapeGoesBackPauseOnResumeAndTheRootAsksToQuit()
    {
        // Starting on ingame: the click opens shop, Back returns to ingame, the pause event opens
        // pause, Back goes to main, and Back at main asks to quit.
        Nav();
        var modal = Modal();
        Click(NavigationPage.shop);
        var shop = nav.current;
        Assert.Same(nav.root, shop.transform.parent);
        Assert.True(shop.activeSelf);
        Assert.False(Panel(NavigationPage.ingame).activeSelf);

        Back();
        // Unity's overloaded bool is false for a destroyed object, so this checks that the shop
        // copy was destroyed, not merely hidden.
        Assert.False(shop);
        Assert.True(Panel(NavigationPage.ingame).activeSelf);
        // The pause notification is expected to open the pause panel over ingame without any
        // click.
        Engine.SendApplicationPause(false);
        Assert.True(Panel(NavigationPage.pause).activeSelf);
        Back();
        Assert.True(Panel(NavigationPage.main).activeSelf);
        Assert.False(Panel(NavigationPage.pause).activeSelf);

        Back();
        Assert.True(modal.panel.activeSelf);
        Assert.Equal("Do you want to quit the game?", modal.message.text);
        // Confirming the quit question is expected to set Application.quitRequested.
        modal.btnYes.SendMessage("OnClick");
        Assert.True(Application.quitRequested);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void M2_ModalYesRunsOnYesOnceAndCloses()
    {
        var m = Modal();
        int yes = 0, no = 0;
        // Five-argument form: message, yes label, no label, yes callback, no callback.
        UIModal.Open("Sure?", "Yes", "No", () => yes++, () => no++);
        Assert.True(m.panel.activeSelf);
        Assert.Equal("Sure?", m.message.text);
        Assert.Equal("No", m.no.text);
        Assert.True(m.switcher.GetComponent<Camera>().enabled);

        m.btnYes.SendMessage("OnClick");
        // Yes runs only its own callback, exactly once, then hides the panel and turns the camera
        // off.
        Assert.Equal((1, 0), (yes, no));
        Assert.False(m.panel.activeSelf);
        Assert.False(m.switcher.GetComponent<Camera>().enabled);
    }

    [Fact]
    public void M3_FullScreenMessageBlocksBackUntilHiddenAndLoadingModalToggles()
    {
        Nav();
        var f = FullScreen();
        f.setMessage("Wait");
        Assert.True(f.panel.gameObject.activeSelf);
        Assert.False(f.button.activeSelf);
        Assert.Equal("Wait", f.messageLabel.text);
        // While the full-screen message is shown, Escape is expected to be ignored, so ingame
        // stays current.
        Back();
        Assert.True(Panel(NavigationPage.ingame).activeSelf);
        f.hide();
        Assert.False(f.panel.gameObject.activeSelf);

        UIFullScreenMessage.noConnectionMessage();
        Assert.Equal("No network connection. Please try again later.", f.messageLabel.text);
        Assert.Equal("OK", f.buttonMessageLabel.text);
        Assert.True(f.button.activeSelf);
        f.hide();
        // After hide, the same Escape goes through and leaves ingame for main, and the switcher
        // camera is off again.
        Back();
        Assert.True(Panel(NavigationPage.main).activeSelf);
        Assert.False(f.switcher.GetComponent<Camera>().enabled);
        // setButton followed by setMessage must still leave the message label itself active.
        f.setButton("Skip");
        f.setMessage("Wait");
        Assert.True(f.messageLabel.gameObject.activeSelf);

        var loading = Add<LoadingModal>("loading");
        loading.modal = Go("spinner", loading.gameObject, false);
        loading.gameObject.SetActive(true);
        // showModal toggles the spinner straight away, with no frame in between.
        LoadingModal.shared().showModal = true;
        Assert.True(loading.modal.activeSelf);
        LoadingModal.shared().showModal = false;
        Assert.False(loading.modal.activeSelf);
    }

    [Fact]
    public void M4_ChangeLangRelocalizesLabelsAndTextAssetIsCopied()
    {
        var opt = Add<OptionController>("options");
        opt.facebookOnOffLbl = Label(opt.gameObject);
        opt.gameCenter = Go("gameCenter", opt.gameObject);
        opt.grid = opt.gameObject.AddComponent<UIGrid>();
        opt.gameObject.SetActive(true);
        var credits = Add<UILabelTextassetSource>("credits");
        credits.text = new TextAsset("Made with care");
        credits.gameObject.AddComponent<UILabel>();
        credits.gameObject.SetActive(true);
        // One frame lets the option controller write its Facebook label and the credits label copy
        // its TextAsset text.
        Engine.Frame();
        Assert.Equal("Facebook: ON", opt.facebookOnOffLbl.text);
        Assert.Equal("Made with care", credits.GetComponent<UILabel>().text);

        // changeLang is expected to move English to French and relabel the already-built label at
        // once.
        opt.gameObject.SendMessage("changeLang");
        Assert.Equal("French", Localization.instance.currentLanguage);
        Assert.Equal("Facebook : ACTIVÉ", opt.facebookOnOffLbl.text);
    }

    [Fact]
    public void M6_VolumeSlidersSetTheBoxesAndStoreTheValues()
    {
        var fx = Add<SoundFxBox>("fx");
        fx.source = fx.gameObject.AddComponent<AudioSource>();
        fx.changeVolume = new AudioClip("volume", 0.2f);
        var music = Add<SoundtrackBox>("music");
        music.source = music.gameObject.AddComponent<AudioSource>();
        fx.gameObject.SetActive(true);
        music.gameObject.SetActive(true);
        // The slider sends its events to its own object, where the UIAudioController with the
        // given type is attached.
        AkUIProgressStreach Slider(UIAudioController.Type t)
        {
            var s = Add<AkUIProgressStreach>(t.ToString());
            s.sprite = s.gameObject.AddComponent<UIStretch>();
            s.eventReceiver = s.gameObject;
            s.gameObject.AddComponent<UIAudioController>().audioType = t;
            s.gameObject.SetActive(true);
            return s;
        }
        var sfx = Slider(UIAudioController.Type.sfx);
        var mus = Slider(UIAudioController.Type.music);
        Engine.Frame();
        // Slider values are applied during the next frame. For example, 0.25 becomes the fx
        // volume, the stored "sfx" value and the stretch's relative width.
        sfx.value = 0.25f;
        mus.value = 0.5f;
        Engine.Frame();

        Assert.Equal(0.25f, fx.volume);
        Assert.Equal(0.5f, music.source.volume);
        // The default of 1f differs from the expected values, so a pass shows a value was actually
        // stored.
        Assert.Equal(0.25f, KeyValueStorage.shared().getFloat("sfx", 1f));
        Assert.Equal(0.5f, KeyValueStorage.shared().getFloat("music", 1f));
        Assert.Equal(0.25f, sfx.sprite.relativeSize.x);
        sfx.gameObject.SendMessage("OnPress", true);
        // Pressing the sfx slider is expected to play the changeVolume clip as a preview.
        Assert.Same(fx.changeVolume, fx.source.lastPlayed);
    }

    [Fact]
    public void M7_BalanceWidgetsFollowCoinsAndWrenchesAndShowOnTheirPages()
    {
        Nav();
        var moneyUi = Add<MoneyUI>("money");
        moneyUi.gameObject.AddComponent<UILabel>();
        var coins = Add<UICoins>("coins");
        coins.gameObject.AddComponent<UILabel>();
        var hud = Add<ScoreAndCoins>("hud");
        hud.wrenches = Label(hud.gameObject);
        foreach (var c in new Component[] { moneyUi, coins, hud }) c.gameObject.SetActive(true);
        // Adding 2 wrenches is expected to show 5, which implies a starting balance of 3, matching
        // the 47 shortfall for 50 in the offers test.
        Money.Shared().addMoney(1234, true);
        Wrenches.Shared().addWrenches(2);
        Engine.Frame();
        Assert.Equal("1234", moneyUi.GetComponent<UILabel>().text);
        Assert.Equal("1234", coins.GetComponent<UILabel>().text);
        Assert.Equal("5", hud.wrenches.text);

        // 1234 − 34 = 1200. UICoins shows the change at once, while MoneyUI shows it only after
        // the next frame.
        Money.Shared().spend(34);
        Assert.Equal("1200", coins.GetComponent<UILabel>().text);
        Engine.Frame();
        Assert.Equal("1200", moneyUi.GetComponent<UILabel>().text);

        Click(NavigationPage.shop);
        Assert.True(gold.target.activeSelf);
        Click(NavigationPage.pause);
        Assert.False(gold.target.activeSelf);
    }

    [Fact]
    public void M8_UpgradeWithEnoughCoinsSpendsThePriceAndRaisesTheWeapon()
    {
        Shop();
        Money.Shared().addMoney(150, true);
        // Before the upgrade the rifle level is −1, its price is 100 and its lock is shown.
        var rifle = rows[0];
        Assert.Equal(new[] { "Rifle", "Shotgun" }, rows.Select(r => r.itemName.text));
        Assert.Equal("100", rifle.price.text);
        Assert.True(rifle.lockGo.activeSelf);

        // 150 − 100 = 50 coins remain. The rifle goes from −1 to 0, the next price becomes 300 and
        // the lock hides.
        rifle.upgradeButton.SendMessage("OnClick");
        Assert.Equal(50, Money.Shared().getFortune());
        Assert.Equal(0, PlayerLevel.getWeapon(WeaponType.rifle));
        Assert.Equal("300", rifle.price.text);
        Assert.False(rifle.lockGo.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void M10_ShortOfCoinsTheSmallestCoveringPackIsOfferedAndNothingChanges()
    {
        Shop();
        Store();
        var modal = Modal();
        Money.Shared().addMoney(50, true);

        // With 50 coins and a price of 100, the shortfall is 50. The 40 pack does not cover it, so
        // the 60 pack is the smallest that does. Declining leaves coins, level and price
        // unchanged.
        rows[0].upgradeButton.SendMessage("OnClick");
        Assert.True(modal.panel.activeSelf);
        Assert.Equal("You need 50 more coins. Get 60 coins for $0.99?", modal.message.text);
        Assert.Equal("Buy", modal.yes.text);
        modal.btnNo.SendMessage("OnClick");
        Assert.Equal(50, Money.Shared().getFortune());
        Assert.Equal(-1, PlayerLevel.getWeapon(WeaponType.rifle));
        Assert.Equal("100", rows[0].price.text);
        Assert.Empty(Engine.Exceptions);
    }
}

public class MenuRuleTests : MenuTest
{
    [Fact]
    public void HistoryNeverGrowsOnBackAndForthBackHooksAndReopeningDoNothing()
    {
        Nav();
        Modal();
        // Opening the page that is already current returns null and changes nothing.
        Assert.Null(Navigation.Open(NavigationPage.ingame));
        Navigation.Open(NavigationPage.pause);
        // Moving between pause and ingame must not pile up history, so a single Back from pause
        // lands on ingame.
        Navigation.Open(NavigationPage.ingame);
        Navigation.Open(NavigationPage.pause);
        Back();
        Assert.True(Panel(NavigationPage.ingame).activeSelf);
        int hooks = 0;
        nav.evOnBack = () => hooks++;
        // With historyEventOnly, Back only runs evOnBack. With historyActive off, Back does
        // nothing at all, so hooks stays at 1 and ingame stays current.
        nav.historyEventOnly = true;
        Back();
        nav.historyActive = false;
        Back();
        Assert.Equal(1, hooks);
        Assert.True(Panel(NavigationPage.ingame).activeSelf);
        nav.historyEventOnly = false;
        nav.historyActive = true;
        // Opening without activating returns the inactive shop. Back still returns to ingame, and
        // the next Back goes to main.
        var shop = Navigation.OpenWithoutActivate(NavigationPage.shop);
        Assert.False(shop.activeSelf);
        Back();
        Assert.True(Panel(NavigationPage.ingame).activeSelf);
        Back();
        Assert.True(Panel(NavigationPage.main).activeSelf);
    }

    [Fact]
    public void OneButtonModalReplacesEarlierCallbacksAndNoRunsCancel()
    {
        var m = Modal();
        int yes = 0, no = 0;
        UIModal.Open("Sure?", "Yes", "No", () => yes++, () => no++);
        m.btnNo.SendMessage("OnClick");
        Assert.Equal((0, 1), (yes, no));
        UIModal.Open("Sure?", "Yes", "No", () => yes++, () => no++);
        // The one-button form replaces the earlier pending callbacks, so its center button runs
        // neither of them and only closes the panel.
        UIModal.Open("Saved", "OK");
        Assert.True(m.btnYesCenter.activeSelf);
        Assert.False(m.btnYes.activeSelf || m.btnNo.activeSelf || m.no.gameObject.activeSelf);
        Assert.Equal("OK", m.yesCenter.text);
        m.btnYesCenter.SendMessage("OnClick");
        Assert.Equal((0, 1), (yes, no));
        Assert.False(m.panel.activeSelf);
    }

    [Fact]
    public void OffersPickTheSmallestCoveringPackOfTheirKindAndHandItOn()
    {
        Store();
        var m = Modal();
        Assert.Equal(40, UIGlobalStatic.getRightProductByTypeAndAmount(40, AkInApp.Product.Type.coins).amount);
        Assert.Equal(60, UIGlobalStatic.getRightProductByTypeAndAmount(41, AkInApp.Product.Type.coins).amount);
        Assert.Null(UIGlobalStatic.getRightProductByTypeAndAmount(501, AkInApp.Product.Type.coins));

        // With a balance of 3 wrenches, 50 − 3 = 47 are missing. The only wrench pack, 60 for
        // $0.49, is offered.
        UIGlobalStatic.askForWrenches(50, (ok, p) => { });
        Assert.Equal("You need 47 more wrenches. Get 60 wrenches for $0.49?", m.message.text);
        // An empty price is expected to drop the price clause from the offer text.
        AkInApp.shared().getById("coins.pack.2").price = "";
        (bool, AkInApp.Product) got = default;
        UIGlobalStatic.askForCoins(200, (ok, p) => got = (ok, p));
        Assert.Equal("You need 200 more coins. Get 500 coins?", m.message.text);
        // Confirming passes true and the chosen product to the callback. The balance stays 0,
        // because no coins are granted here.
        m.btnYes.SendMessage("OnClick");
        Assert.Equal((true, "coins.pack.2"), (got.Item1, got.Item2.unityId));
        Assert.Equal(0, Money.Shared().getFortune());
    }

    [Fact]
    public void HeroLevelClampsStoresAndTellsUnlessSilent()
    {
        var hero = HeroLevel.shared();
        int ups = 0;
        hero.onUp = () => ups++;
        Assert.Equal(1, hero.getLevel());
        // up() raises onUp, while up(true) raises the level silently. From 1 this gives 3 with one
        // notification, stored under "HeroLevel".
        hero.up();
        hero.up(true);
        Assert.Equal((3, 1), (hero.getLevel(), ups));
        Assert.Equal(3, KeyValueStorage.shared().getInt("HeroLevel", 0));
        // Out-of-range levels are clamped: 40 becomes levelMax and −5 becomes 1.
        hero.setLevel(40, true);
        Assert.Equal(HeroLevel.levelMax, hero.getLevel());
        hero.setLevel(-5, true);
        Assert.Equal(1, hero.getLevel());
    }

    [Fact]
    public void WeaponLevelsDefaultStoreNotifyAndCountAllMaxAndAmountsArePlainDigits()
    {
        // The defaults differ per weapon: bulletgun starts at 0 and rifle at −1, which reads as
        // not owned.
        Assert.Equal(0, PlayerLevel.getWeapon(WeaponType.bulletgun));
        Assert.Equal(-1, PlayerLevel.getWeapon(WeaponType.rifle));
        (int, WeaponType) upgraded = default;
        PlayerLevel.evOnUpgrade = (l, t) => upgraded = (l, t);
        // setWeapon notifies evOnUpgrade with the level and type, and stores the level under the
        // weapon's name.
        PlayerLevel.setWeapon(WeaponType.rifle, 2);
        Assert.Equal((2, WeaponType.rifle), upgraded);
        Assert.Equal(2, KeyValueStorage.shared().getInt("rifle", -1));
        Assert.False(PlayerLevel.isAllWeaponMax());
        // Every weapon except wrenches is set to maxLevel − 1, and the all-max check is then
        // expected to pass.
        PlayerLevel.eachWeapon((t, l) => { if (t != WeaponType.wrenches) PlayerLevel.setWeapon(t, PlayerLevel.maxLevel - 1); });
        Assert.True(PlayerLevel.isAllWeaponMax());

        // Amounts are printed as plain digits, with no group separators, and zero prints as "0".
        Assert.Equal("1234567", UtilUI.amountFormat(1234567));
        Assert.Equal("0", UtilUI.amountFormat(0));
    }
}
