/*
 * Tests the leaderboard, high score sync, score screen, friend countdown, coupons and error
 * handling against a ScoreServer run in the same process. ScoresTest resets the Facebook session,
 * starts the server, and points HTTP_PROXY at it for the length of one test. Dispose restores the
 * earlier proxy, stops the server and logs out. The helpers build the UI hierarchies the screens
 * expect, and the tests wait on them with Engine.RunUntil, which allows 10 s for each network
 * answer.
 */
using System;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

// Each test runs the score server stand-in on a free loopback port, reached through HTTP_PROXY.
public abstract class ScoresTest : GameTest
{
    /// <summary>
    /// A new server for each test instance, so scores never carry over between tests.
    /// </summary>
    protected readonly ScoreServer server = new ScoreServer();
    /// <summary>
    /// Saved so Dispose can put it back; if it was unset, passing null there removes the variable
    /// again.
    /// </summary>
    readonly string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");

    protected ScoresTest()
    {
        // Clears Facebook state that an earlier test may have left behind.
        FacebookGraph.reset();
        FacebookCombo.logout();
        var missions = Add<MissionRoot>("missions");
        missions.missionList = new MissionList[0];
        missions.gameObject.SetActive(true);
        server.Start(0);
        // Runs after Start, because Port is only read once the server is listening.
        Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + server.Port);
    }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("HTTP_PROXY", proxy);
        server.Stop();
        FacebookCombo.logout();
        base.Dispose();
    }

    protected static string Login()
    {
        FacebookCombo.loginWithReadPermissions(new[] { "user_games_activity" });
        // The encrypted token is the key the tests give the server for the logged-in player.
        return SimplerAES.fasteCrypte(FacebookCombo.getAccessToken());
    }

    protected static GameObject Go(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Adds T on a new active child named after the type.
    /// </summary>
    protected static T Make<T>(GameObject parent) where T : Component { return Go(typeof(T).Name, parent).AddComponent<T>(); }

    protected static UILeaderboard Leaderboard()
    {
        var lb = Add<UILeaderboard>("leaderboard");
        var g = lb.gameObject;
        // The row template has no parent, so it never counts among lineRoot's children.
        var line = new GameObject("line").AddComponent<UILeaderboardLine>();
        line.lblPosition = Make<UILabel>(line.gameObject);
        line.lblUsername = Make<UILabel>(line.gameObject);
        line.lblScore = Make<UILabel>(line.gameObject);
        line.line = Make<UIWidget>(line.gameObject);
        line.texture = Make<UITexture>(line.gameObject);
        line.drag = line.gameObject.AddComponent<UIDragObject>();
        line.stretchLine = line.gameObject.AddComponent<UIStretch>();
        lb.line = line.gameObject;
        lb.lineRoot = Make<UIGrid>(g).transform;
        lb.background = Make<UIWidget>(g);
        // These start inactive, so tests can check which of them the board turns on.
        lb.loading = Go("loading", g, false);
        lb.facebookGo = Go("facebook", g, false);
        lb.facebookCoins = Go("coins", g, false);
        lb.recommendGo = Go("recommend", g, false);
        lb.askFriendsGo = Go("ask", g, false);
        lb.buttonBack = Go("back", g, false);
        lb.buttonHome = Go("home", g, false);
        lb.facebookWhy = Make<UILabel>(g);
        lb.facebookConnectNow = Make<UILabel>(g);
        lb.recommendLabel = Make<UILabel>(g);
        lb.profil = Make<UIAvatar>(g);
        lb.profil.avatarImage = Make<UITexture>(g);
        lb.profil.name = Make<UILabel>(g);
        return lb;
    }

    protected static string[] Rows(UILeaderboard lb)
    {
        // One string per row under lineRoot, in child order, such as "1. Alice 300".
        return lb.lineRoot.Cast<Transform>().Select(t => t.GetComponent<UILeaderboardLine>())
            .Select(l => l.lblPosition.text + " " + l.lblUsername.text + " " + l.lblScore.text).ToArray();
    }

    protected static NavigationList Nav(params NavigationList.Item[] items)
    {
        // The static panel-open callback is replaced with one that does nothing.
        NavigationList.onPanelOpen = i => { };
        var nav = Add<NavigationList>("nav");
        nav.items = items;
        nav.root = nav.transform;
        nav.gameObject.SetActive(true);
        return nav;
    }

    protected static UIFullScreenMessage Messages()
    {
        // Sets up navigation, a UI camera and root, the message panel, and a loading modal whose
        // spinner starts hidden.
        Nav();
        var sw = Add<OverlapSwitcher>("camera");
        sw.gameObject.AddComponent<UICamera>();
        sw.gameObject.AddComponent<Camera>();
        sw.uiRoot = sw.gameObject.AddComponent<UIRoot>();
        sw.gameObject.SetActive(true);
        var m = Add<UIFullScreenMessage>("message");
        m.panel = Make<UIPanel>(m.gameObject);
        m.messageLabel = Make<UILabel>(m.gameObject);
        m.buttonMessageLabel = Make<UILabel>(m.gameObject);
        m.buttonAnchor = Make<UIAnchor>(m.gameObject);
        m.button = Go("ok", m.gameObject, false);
        m.switcher = sw;
        m.gameObject.SetActive(true);
        var modal = Add<LoadingModal>("loading");
        modal.modal = Go("spinner", modal.gameObject, false);
        modal.gameObject.SetActive(true);
        return m;
    }
}

public class ScoresJobsTests : ScoresTest
{
    [Fact]
    public void M14_LeaderboardListsRankedScoresAndMyAvatar()
    {
        // The login token is the key for "Me" on the server.
        string t = Login();
        server.SetScore(t, "Me", 150);
        server.SetScore("alice", "Alice", 300);
        server.SetScore("bob", "Bob", 90);
        // Builds a new board each time it is called and waits until it has three rows and a loaded
        // avatar.
        UILeaderboard Open()
        {
            var board = Leaderboard();
            board.pType = UILeaderboard.Type.direct;
            board.gameObject.SetActive(true);
            Assert.True(Engine.RunUntil(() => board.lineRoot.childCount == 3 && board.profil.avatarImage.mainTexture != null, 10));
            return board;
        }
        var lb = Open();
        // Rows are ranked by score, highest first, so Me's 150 comes between Alice's 300 and Bob's
        // 90.
        Assert.Equal(new[] { "1. Alice 300", "2. Me 150", "3. Bob 90" }, Rows(lb));
        Assert.Equal("Me", lb.profil.name.text);
        Assert.True(lb.buttonBack.activeSelf && lb.recommendGo.activeSelf && !lb.loading.activeSelf);

        // Facebook off and on again: a new token, and the same Facebook user stays one player with one score.
        FacebookConnect.changeConnectionState(false);
        new FacebookConnect().connectWithPermissions(m => { });
        // A second Me row would show up here as a fourth row.
        Assert.Equal(new[] { "1. Alice 300", "2. Me 150", "3. Bob 90" }, Rows(Open()));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void M15_HighScoreSyncKeepsTheHigherOnBothSides()
    {
        string t = Login();
        // Server 100 against local 400: the sync raises the server to 400.
        server.SetScore(t, "Me", 100);
        HightScore.setHightScore(400);
        bool done = false;
        ScorePanelController.syncHightScore(() => done = true);
        Assert.True(Engine.RunUntil(() => done, 10));
        Assert.Equal(400, server.GetScore(t));

        // Server 900 against local 400: the sync now raises the local score to 900.
        server.SetScore(t, "Me", 900);
        done = false;
        ScorePanelController.syncHightScore(() => done = true);
        Assert.True(Engine.RunUntil(() => done, 10));
        Assert.Equal(900, HightScore.getHightScore());
    }

    [Fact]
    public void M16_ScoreScreenCountsUpShowsTheBadgeAndNextOpensTheLeaderboard()
    {
        server.SetScore(Login(), "Me", 500);
        server.SetScore("alice", "Alice", 3000);
        HightScore.setHightScore(100);
        // 1234 is above both the local best of 100 and the server's 500, so this round is a new
        // high score.
        LevelProgression.points = 1234;
        var fx = Add<SoundFxBox>("sfx");
        fx.source = fx.gameObject.AddComponent<AudioSource>();
        fx.scoreSource = fx.gameObject.AddComponent<AudioSource>();
        fx.gameObject.SetActive(true);
        var panel = Add<ScorePanelController>("score");
        panel.score = Make<UILabel>(panel.gameObject);
        panel.next = Go("next", panel.gameObject, false);
        panel.hightScore = Go("badge", panel.gameObject, false);
        panel.hightScore.AddComponent<UIWidget>();
        panel.fxHightScore = Go("badgeFx", panel.gameObject, false);
        var menuLeaderboard = Leaderboard();
        menuLeaderboard.pType = UILeaderboard.Type.direct;
        var nav = Nav(new NavigationList.Item { page = NavigationPage.endgame, source = menuLeaderboard.gameObject });
        nav.currentItem = new NavigationList.Item { page = NavigationPage.scoreCounter };
        nav.current = panel.gameObject;
        panel.gameObject.SetActive(true);

        Engine.Run(1.5f);
        // After 1.5 s the count is still between 1 and 1233, and Next stays hidden.
        Assert.InRange(int.Parse(panel.score.text), 1, 1233);
        Assert.False(panel.next.activeSelf);
        Assert.True(Engine.RunUntil(() => panel.next.activeSelf, 5));
        Assert.Equal("1234", panel.score.text);
        Assert.True(panel.hightScore.activeSelf && panel.fxHightScore.activeSelf);
        Assert.Equal(1234, HightScore.getHightScore());

        // Next switches navigation to the endgame page, whose source is the leaderboard built
        // above.
        panel.gameObject.SendMessage("clickNext");
        var lb = nav.current.GetComponent<UILeaderboard>();
        Assert.True(Engine.RunUntil(() => lb.lineRoot.childCount == 2, 10));
        Assert.True(lb.gameObject.activeSelf && lb.buttonHome.activeSelf && !lb.buttonBack.activeSelf);
        // The new 1234 has reached the server, and it ranks behind Alice's 3000.
        Assert.Equal("2. Me 1234", Rows(lb)[1]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void M17_CountDownShowsTheNextFriendAboveAndThePointsLeft()
    {
        string t = Login();
        server.SetScore(t, "Me", 50);
        server.SetScore("alice", "Alice", 200);
        server.SetScore("bob", "Bob", 500);
        LevelProgression.points = 100;
        var cd = Add<UIAvatarCountDown>("countdown");
        cd.score = Make<UILabel>(cd.gameObject);
        cd.avatarImage = Make<UITexture>(cd.gameObject);
        cd.name = Make<UILabel>(cd.gameObject);
        cd.box = Go("box", cd.gameObject, false);
        cd.gameObject.SetActive(true);

        Assert.True(Engine.RunUntil(() => cd.box.activeSelf, 10));
        // With 100 points, the next friend above is Alice at 200, so 100 points are left.
        Assert.Equal(("Alice", "100"), (cd.name.text, cd.score.text));
        LevelProgression.points = 200;
        Engine.Run(0.04f);
        // At 200 points, a tie with Alice, Bob is shown, so only a strictly higher score counts;
        // 500 - 200 = 300.
        Assert.Equal(("Bob", "300"), (cd.name.text, cd.score.text));
        LevelProgression.points = 600;
        Engine.Run(0.04f);
        // At 600 points every friend is passed, so the box hides.
        Assert.False(cd.box.activeSelf);
    }

    [Fact]
    public void M24_CouponCreditsOnceThenIsNotFound()
    {
        // One coupon worth 200 coins and 2 wrenches.
        server.AddCoupon("SPRING", 200, 2);
        var msg = Messages();
        var code = Add<UICodeController>("code");
        code.input = Make<UIInput>(code.gameObject);
        code.code = Make<UILabel>(code.gameObject);
        code.gameObject.SetActive(true);
        // Balances before any coupon is redeemed.
        int coins = Money.Shared().getFortune(), wrenches = Wrenches.Shared().getWrenches();
        var loc = Localization.instance;

        foreach (string typed in new[] { "spring", "SPRING", "NOPE" })
        {
            code.gameObject.SendMessage("OnSubmit", typed);
            // The modal is already shown when OnSubmit returns, before the server has answered.
            Assert.True(LoadingModal.shared().modal.activeSelf);
            Assert.True(Engine.RunUntil(() => !LoadingModal.shared().showModal, 10));
            // After each of the three submissions the balance is the start plus a single credit,
            // so "spring" matches the coupon and the repeat "SPRING" is refused.
            Assert.Equal((coins + 200, wrenches + 2), (Money.Shared().getFortune(), Wrenches.Shared().getWrenches()));
            Assert.Equal(typed == "spring" ? "-" + loc.Get("fbRecommendRewardConf").Replace(":coins", "200") + "\n-"
                + loc.Get("youGetXWrenches").Replace(":wrenches", "2") : loc.Get("couponNotFound"), msg.messageLabel.text);
            Assert.True(msg.panel.gameObject.activeSelf && msg.button.activeSelf);
        }
    }
}

public class ScoresErrorTests : ScoresTest
{
    [Fact]
    public void ExpiredTokenEndsTheSessionAndAFailingOrUnreachableServerShowsTheStoredCopy()
    {
        // Each round calls one score request with a token the server treats as expired.
        foreach (Action<Action> call in new Action<Action>[] {
            done => AkWebServiceRequest.getMyScore(u => done()), done => AkWebServiceRequest.getScores(u => done()) })
        {
            FacebookConnect.changeConnectionState(true);
            server.ExpireToken(Login());
            bool answered = false;
            call(() => answered = true);
            Assert.True(Engine.RunUntil(() => !FacebookCombo.isSessionValid(), 10));
            // The extra 0.1 s gives a late callback time to arrive before asserting that none did.
            Engine.Run(0.1f);
            Assert.False(answered || FacebookConnect.needToConnect());
        }

        string t = Login();
        server.SetScore(t, "Me", 150);
        server.SetScore("alice", "Alice", 300);
        var online = Leaderboard();
        online.gameObject.SetActive(true);
        // This online load shows the two scores the offline rounds expect to see again.
        Assert.True(Engine.RunUntil(() => online.lineRoot.childCount == 2, 10));
        // The server answers an error of its own (not the token's), then cannot be reached at all.
        foreach (bool reachable in new[] { true, false })
        {
            if (reachable) server.Fail(1); else server.Stop();
            // ObjectCache is emptied, so the offline board's rows do not come from it.
            ObjectCache.shared().clear();
            var offline = Leaderboard();
            offline.gameObject.SetActive(true);
            Assert.True(Engine.RunUntil(() => offline.lineRoot.childCount == 2, 10));
            Assert.Equal(new[] { "1. Alice 300", "2. Me 150" }, Rows(offline));
            Assert.Equal("Me", offline.profil.name.text);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
