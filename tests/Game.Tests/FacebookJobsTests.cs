/*
 * Drives the game's Facebook flows end to end against resettable graph and login state. The flows
 * covered are the options switch, the connect flow with its one-time coin reward and failure
 * messages, the server-backed ranking, feed sharing and the gift box. FacebookTest builds a
 * minimal menu scene that the flows write into, and tests read results from the message label, the
 * modal, the balance and the graph's feed and request lists. Ranking tests start a local
 * ScoreServer and route HTTP through it by setting HTTP_PROXY. Dispose restores that variable and
 * reachability, then fails the test if the engine recorded any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

// A menu scene with the Facebook stand-in reset, a full-screen message, a modal and a loading overlay.
public abstract class FacebookTest : GameTest
{
    protected readonly UIFullScreenMessage full;
    protected readonly UIModal modal;
    protected ScoreServer server;
    /// <summary>
    /// Holds the proxy setting from before the test, read at construction so Dispose can put it
    /// back after StartServer overwrites it.
    /// </summary>
    readonly string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");

    protected FacebookTest()
    {
        // Graph and login state live in statics, so both are cleared before the scene is built and
        // again in Dispose.
        FacebookGraph.reset();
        FacebookCombo.logout();
        Localization.instance.currentLanguage = "English";
        var nav = Add<NavigationList>("nav");
        nav.items = new NavigationList.Item[0];
        nav.currentItem = new NavigationList.Item { page = NavigationPage.main };
        var config = Add<Config>("config");
        // The connect tests expect exactly this 500 coin reward, both in the balance and in the
        // thanks message.
        config.loginFacebookCoinsReward = 500;
        var sw = Add<OverlapSwitcher>("uicam");
        sw.gameObject.AddComponent<UICamera>();
        sw.gameObject.AddComponent<Camera>();
        sw.uiRoot = sw.gameObject.AddComponent<UIRoot>();
        full = Add<UIFullScreenMessage>("full");
        full.panel = C<UIPanel>(); full.messageLabel = C<UILabel>(); full.buttonMessageLabel = C<UILabel>();
        full.buttonAnchor = C<UIAnchor>(); full.button = new GameObject("ok"); full.switcher = sw;
        modal = Add<UIModal>("modal");
        modal.yes = C<UILabel>(); modal.yesCenter = C<UILabel>(); modal.no = C<UILabel>(); modal.message = C<UILabel>();
        // The modal panel starts inactive, and tests read a shown modal from panel.activeSelf
        // turning true.
        modal.panel = new GameObject("modalPanel"); modal.panel.SetActive(false);
        modal.btnYes = new GameObject(); modal.btnNo = new GameObject(); modal.btnYesCenter = new GameObject(); modal.switcher = sw;
        var loading = Add<LoadingModal>("loading");
        loading.modal = new GameObject("spinner");
        // Add created every component inactive so their fields could be set first; activating them
        // here runs their startup with everything already wired.
        foreach (Component c in new Component[] { nav, config, sw, full, modal, loading }) c.gameObject.SetActive(true);
    }

    public override void Dispose()
    {
        // Exceptions are copied before base.Dispose calls Engine.Reset. They are asserted only
        // after every cleanup step, so a failing test still restores the shared state.
        var thrown = Engine.Exceptions.ToList();
        // Only tests that called StartServer have a server, hence the null check.
        server?.Stop();
        Environment.SetEnvironmentVariable("HTTP_PROXY", proxy);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        FacebookCombo.logout();
        FacebookGraph.reset();
        base.Dispose();
        Assert.Empty(thrown);
    }

    /// <summary>
    /// Puts a bare component on a new GameObject named after its type. Unlike Add, the object is
    /// left active, which suits references that need no setup first.
    /// </summary>
    protected static T C<T>(GameObject parent = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        if (parent != null) go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The player's id as the score server sees it: the current access token passed through
    /// SimplerAES.fasteCrypte. A score set under Me is therefore the player's own.
    /// </summary>
    protected static string Me => SimplerAES.fasteCrypte(FacebookCombo.getAccessToken());

    protected static void Connect()
    {
        // Stores the wish to connect before running the flow, whose result callback is ignored
        // here.
        FacebookConnect.changeConnectionState(true);
        UIFacebookConnectFlow.OnConnected(true, ok => { });
    }

    protected void StartServer()
    {
        server = new ScoreServer();
        // Starts on port 0 and reads the actual port back from server.Port to build the proxy URL.
        server.Start(0);
        Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + server.Port);
    }
}

public class FacebookOptionTests : FacebookTest
{
    [Fact]
    public void SwitchConnectsThenDisconnectsAndTheLabelNamesTheNextAction()
    {
        var o = Add<OptionController>("options");
        o.facebookOnOffLbl = C<UILabel>(); o.gameCenter = new GameObject("gc"); o.grid = C<UIGrid>();
        o.gameObject.SetActive(true);
        // One frame lets the controller's startup set the label from the current session state.
        Engine.Frame();
        // The label names the action the switch would take, so with no session it offers turning
        // Facebook on.
        Assert.Equal("Facebook: ON", o.facebookOnOffLbl.text);
        o.SendMessage("switchFacebookState");
        Assert.True(FacebookCombo.isSessionValid());
        Assert.Equal("Facebook: OFF", o.facebookOnOffLbl.text);
        o.SendMessage("switchFacebookState");
        Assert.False(FacebookCombo.isSessionValid());
        // Switching off clears the stored wish to connect as well as the session.
        Assert.False(FacebookConnect.needToConnect());
        Assert.Equal("Facebook: ON", o.facebookOnOffLbl.text);
    }
}

public class FacebookConnectTests : FacebookTest
{
    [Fact]
    public void ConnectingOpensTheSessionAndPaysTheCoinRewardOnlyOnce()
    {
        bool? ok = null;
        FacebookConnect.changeConnectionState(true);
        UIFacebookConnectFlow.OnConnected(true, r => ok = r);
        Assert.True(ok);
        Assert.True(FacebookCombo.isSessionValid());
        // GameTest resets statics and PlayerPrefs, so money starts at zero and the balance equals
        // the reward.
        Assert.Equal(500, Money.Shared().getFortune());
        Assert.Equal("Thanks for connecting! You get 500 coins.", full.messageLabel.text);
        // Logging out and connecting again shows that the reward is remembered beyond the session:
        // the balance stays at 500 and only the plain connected message appears.
        FacebookCombo.logout();
        UIFacebookConnectFlow.OnConnected(true, r => ok = r);
        Assert.Equal(500, Money.Shared().getFortune());
        Assert.Equal("You are connected to Facebook!", full.messageLabel.text);
    }

    [Fact]
    public void OfflineDeniedOrFailedLoginsOpenNoSessionAndDeniedOrFailedStoreTheChoiceOff()
    {
        var calls = new List<bool>();
        FacebookConnect.changeConnectionState(true);
        // While offline, the flow reports no network and keeps the wish to connect stored, and the
        // share button shows the same message.
        Application.internetReachability = NetworkReachability.NotReachable;
        UIFacebookConnectFlow.OnConnected(true, calls.Add);
        Assert.Equal("No network connection. Please try again later.", full.messageLabel.text);
        Assert.True(FacebookConnect.needToConnect());
        // The label is cleared so the share button's message is seen to be written anew rather
        // than left over.
        full.messageLabel.text = "";
        var share = Add<FBShareController>("share");
        share.gameObject.SetActive(true);
        share.SendMessage("OnClick");
        Assert.Equal("No network connection. Please try again later.", full.messageLabel.text);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // A denied login stores the choice off, so the second OnConnected below, run without
        // setting the wish again, opens no session.
        FacebookCombo.denyNextLogin();
        UIFacebookConnectFlow.OnConnected(true, calls.Add);
        Assert.Equal("Facebook login was cancelled.", full.messageLabel.text);
        Assert.False(FacebookConnect.needToConnect());
        UIFacebookConnectFlow.OnConnected(true, calls.Add);
        Assert.False(FacebookCombo.isSessionValid());

        // The wish is set again so that the login failure decides this attempt, not the stored off
        // choice.
        FacebookConnect.changeConnectionState(true);
        FacebookCombo.failNextLogin("timeout");
        UIFacebookConnectFlow.OnConnected(true, calls.Add);
        Assert.Equal("Facebook is not available. Please try again later.", full.messageLabel.text);
        Assert.False(FacebookConnect.needToConnect());
        Assert.False(FacebookCombo.isSessionValid());
        // The four attempts give only two callback results, both false, and no coins were paid.
        Assert.Equal(new[] { false, false }, calls);
        Assert.Equal(0, Money.Shared().getFortune());
    }
}

public class FacebookRankingTests : FacebookTest
{
    /// <summary>
    /// Builds a ranking widget with two rank colours, active at once.
    /// </summary>
    UIRanking Ranking()
    {
        var r = Add<UIRanking>("ranking");
        r.facebookGo = new GameObject("fb"); r.rankingLabel = C<UILabel>(); r.rangkinGo = new GameObject("rank");
        r.rankingColors = new[] { Color.red, Color.green };
        r.gameObject.SetActive(true);
        return r;
    }

    [Fact]
    public void RankingShowsTheRankAndWarnsOfLostPlaces()
    {
        StartServer();
        Connect();
        // Me scores 100 against Bob's 50, so the player ranks first.
        server.SetScore(Me, "Me", 100);
        server.SetScore("bob", "Bob", 50);
        var first = Ranking();
        // Polls up to 10 simulated seconds, because the ranking arrives over HTTP from the local
        // server.
        Assert.True(Engine.RunUntil(() => first.rankingLabel.text == "1", 10));
        // On the first view there is no earlier rank to compare against, so no lost-places warning
        // appears.
        Assert.False(modal.panel.activeSelf);
        server.SetScore("ann", "Ann", 300);
        // The cache is cleared so the second widget's rank reflects Ann's new score of 300.
        ObjectCache.shared().clear();
        var second = Ranking();
        Assert.True(Engine.RunUntil(() => second.rankingLabel.text == "2", 10));
        // Rank 2 shows in green, the second of the two colours, and the warning counts the drop
        // from first to second as one place.
        Assert.Equal(Color.green, second.rankingLabel.color);
        Assert.True(modal.panel.activeSelf);
        Assert.Equal("You lost 1 places in the ranking!", modal.message.text);
    }

    [Fact]
    public void WithoutASessionRankingOffersLoginAndAnUnreachableServerGivesNoRanking()
    {
        StartServer();
        // The server is started then stopped, so the proxy points at a port with nothing
        // listening.
        server.Stop();
        var r = Ranking();
        Engine.Frame();
        Assert.True(r.facebookGo.activeSelf);
        Assert.False(r.rangkinGo.activeSelf);
        // Logging in from the widget cannot reach the server: the widget shows the no-ranking
        // text, hides its login prompt and raises no modal.
        r.loginfacebook();
        Assert.True(Engine.RunUntil(() => r.rankingLabel.text == "No ranking yet", 10));
        Assert.False(r.facebookGo.activeSelf);
        Assert.False(modal.panel.activeSelf);
    }
}

public class FacebookShareTests : FacebookTest
{
    [Fact]
    public void ShareButtonAndLeaderboardSharePostTheGameOnThePlayersFeed()
    {
        Connect();
        var share = Add<FBShareController>("share");
        var board = Add<UILeaderboard>("leaderboard");
        share.gameObject.SetActive(true);
        board.gameObject.SetActive(true);
        share.SendMessage("OnClick");
        board.SendMessage("shareDialog");
        // Both paths, the button click and the leaderboard's shareDialog, post the same message,
        // so the feed holds it twice.
        Assert.Equal(2, FacebookGraph.feed.Count(p => (string)p["message"] == "I'm defending my relic, can you beat my score?"));
    }
}

public class FacebookGiftBoxTests : FacebookTest
{
    /// <summary>
    /// Two friends whose ids are used both in requests and in the expected results.
    /// </summary>
    const string Ann = "200000000000001", Bob = "200000000000002";
    readonly UIGiftBox box;

    public FacebookGiftBoxTests()
    {
        Connect();
        FacebookGraph.addFriend(Ann, "Ann");
        FacebookGraph.addFriend(Bob, "Bob");
        // A third friend is added with false, and the box is expected to list rows only for Ann
        // and Bob.
        FacebookGraph.addFriend("200000000000003", "Cid", false);
        // Template row that the box copies for each entry: a checkbox row with a title,
        // description, texture and background.
        var row = new GameObject("row");
        var g = row.AddComponent<UIGiftItem>();
        row.AddComponent<UICheckbox>();
        g.dragObject = row.AddComponent<UIDragObject>(); g.backgroundStreach = row.AddComponent<UIStretch>();
        g.title = C<UILabel>(row); g.description = C<UILabel>(row); g.texture = C<UITexture>(row); g.bgSprite = C<UISlicedSprite>(row);
        box = Add<UIGiftBox>("giftbox");
        box.backgroundColor = new UIGiftBox.ColoredBackground[0]; box.source = row;
        box.panel = new GameObject("panel"); box.panel.SetActive(false);
        box.rootItem = new GameObject("rows"); box.grid = box.rootItem.AddComponent<UIGrid>();
        box.background = C<UIWidget>(); box.clippedPanel = C<UIPanel>(); box.checkLabel = C<UILabel>(); box.noFriends = new GameObject("none");
        box.gameObject.SetActive(true);
    }

    /// <summary>
    /// The rows currently in the box, in child order, which the tests index by position.
    /// </summary>
    UIGiftItem[] Rows => box.rootItem.GetComponentsInChildren<UIGiftItem>();

    void Validate(params int[] rows)
    {
        UIGiftItem[] items = Rows;
        // Clicks the rows at the given positions, then validates and runs a frame so the box can
        // act and close.
        foreach (int i in rows) items[i].SendMessage("OnClick");
        box.SendMessage("validate");
        Engine.Frame();
    }

    [Fact]
    public void MainMenuBoxListsRequestsAndFriendsAndValidateGivesSendsAndDeletes()
    {
        FacebookGraph.addRequest(Ann, FacebookGraph.me.id, "giftWrenche");
        FacebookGraph.addRequest(Ann, FacebookGraph.me.id, "askGiftWrenche");
        FacebookGraph.addRequest(Bob, FacebookGraph.me.id, "askGiftWrenche");
        Add<MainController>("main").gameObject.SetActive(true);
        Engine.Frame();
        Assert.True(box.panel.activeSelf);
        // Received requests come first, in the order added, then one send-a-wrench offer per
        // listed friend.
        Assert.Equal(new[] { "Gift from Ann", "Ann needs help", "Bob needs help", "Send a wrench to Ann", "Send a wrench to Bob" }, Rows.Select(r => r.title.text));
        // Selects the gift and both help requests. The box ends with 4 wrenches and a wrench gift
        // sent to each asker, while the received requests are gone from the graph.
        Validate(0, 1, 2);
        Assert.Equal(4, Wrenches.Shared().getWrenches());
        Assert.Equal(new[] { "giftWrenche>" + Ann, "giftWrenche>" + Bob }, FacebookGraph.requests.Select(r => r.data + ">" + r.toId));
        // Sending starts a giftWrenche timer, stored as a timestamp later than now.
        Assert.True(KeyValueStorage.shared().getDouble("sending_request_giftWrenche", 0) > Helper.getTimeStamp());
        Assert.False(box.panel.activeSelf);
        Assert.Empty(Rows);
    }

    [Fact]
    public void OpenBoxOncePerFiveMinutesUnlessForcedOfferingTheTypeWhoseTimerIsDue()
    {
        int done = 0;
        // The first unforced open shows the box, and its callback runs when the box is closed.
        GiftBoxController.OpenBox(false, () => done++);
        Assert.Equal("Send a wrench to Ann", Rows[0].title.text);
        box.SendMessage("close");
        Engine.Frame();
        // Called again right away, an unforced open shows nothing and runs the callback at once,
        // bringing the count to two.
        GiftBoxController.OpenBox(false, () => done++);
        Assert.Equal(2, done);
        Assert.False(box.panel.activeSelf);
        GiftBoxController.OpenBox(true);
        Assert.Equal("Send a wrench to Ann", Rows[0].title.text);
        // Sending to Ann starts the send timer, so the next forced open offers asking instead.
        Validate(0);
        GiftBoxController.OpenBox(true);
        Assert.Equal("Ask Ann for a wrench", Rows[0].title.text);
        // Row 1 is Bob. With both timers now running, the next forced open lists nobody and shows
        // the no-friends object.
        Validate(1);
        GiftBoxController.OpenBox(true);
        Assert.True(box.panel.activeSelf);
        Assert.Empty(Rows);
        Assert.True(box.noFriends.activeSelf);
        Assert.Equal(new[] { "giftWrenche>" + Ann, "askGiftWrenche>" + Bob }, FacebookGraph.requests.Select(r => r.data + ">" + r.toId));
    }
}
