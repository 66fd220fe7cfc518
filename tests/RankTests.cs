/*
 * Drives the rank window against a shared stub main server and reads back what it shows. Open
 * boots the game against a port and signs in as aid 1001. Press runs a button and waits until the
 * loading window closes. Shown lists the visible rows from top to bottom. The tests cover the
 * country, player, friend and activity pages, this week and last week, kept replies and their
 * expiry, connection failures and the recycled scroll rows.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Jalbevo;
using MainServerStub;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RankTests
{
    /// <summary>
    /// One server on a free port serves every test in the class, started by the static initializer
    /// before first use.
    /// </summary>
    static readonly MainServer g_Server = Started();

    static MainServer Started()
    {
        MainServer server = new MainServer(0);
        server.Start();
        return server;
    }

    static RankWnd Wnd
    {
        get { return GeneralWnd<RankWnd>.g_Self; }
    }

    // Opens the window as the game does, signed in as aid 1001 of the server's list (KR).
    static RankWnd Open(int port)
    {
        Game.Boot(port);
        GData.g_PlayerData.GetAccountData = new PlayerData.AccountData { aid = 1001, country = "KR" };
        GeneralWnd<RankWnd>.Create(GameMainObj.GetCanvas.transform, "ResGUI/RankWnd/RankWnd").ObjShow(true);
        return Wnd;
    }

    // Presses a button; a request shows LoadingWnd until its reply is shown. Returns whether
    // a request was sent.
    static bool Press(Action button)
    {
        button();
        // This is read right after the button because the loading window marks a request in
        // flight; a kept reply is shown without one.
        bool sent = GeneralWnd<LoadingWnd>.g_Self != null;
        Game.Until(() => GeneralWnd<LoadingWnd>.g_Self == null);
        // One more frame runs after the loading window closes, before the rows are read.
        Engine.Frame(0.02f);
        return sent;
    }

    // What the rows in the scroll band show: "rank name score", top to bottom.
    static string[] Shown()
    {
        // Only children with an enabled GeneralObj count, so switched-off rows are left out; a
        // higher y means nearer the top.
        return Wnd.m_Layout.Cast<Transform>().Where(t => t.GetComponents<GeneralObj>().Any(c => c.enabled))
            .OrderByDescending(t => t.localPosition.y)
            .Select(t => string.Join(" ", t.GetComponentsInChildren<Text>().Select(x => x.text))).ToArray();
    }

    [Fact]
    public void OpeningShowsThisWeeksCountries()
    {
        Assert.True(Press(() => Open(g_Server.Port)));
        Assert.Equal(RankWnd.Page.Country, Wnd.m_Page);
        Assert.True(GData.g_PlayerData.m_RankCountryThisWeek.this_week);
        Assert.Equal(new[] { "1 KR 21800", "2 JP 16000", "3 US 12700", "4 TW 11700" }, Shown());
        Assert.Equal("My country's rank: 1", Wnd.m_CurrentRank.text);
        Assert.True(Wnd.m_CurrentCountry.enabled);
        Assert.Equal("ResGUI/Flag/KR", Wnd.m_CurrentCountry.sprite.name);
        // Days from 0 to 7 and a time of day, counting down to the reset.
        Assert.Matches(@"^Resets in [0-7]d \d\d:\d\d:\d\d$", Wnd.m_Deadline.text);
    }

    [Fact]
    public void PagesAndWeeksRequestAndShowTheirLists()
    {
        Press(() => Open(g_Server.Port));
        Assert.True(Press(Wnd.UI_PlayerBtn));
        Assert.Equal("1 Seojun 9900", Shown()[0]);
        Assert.Equal("My rank: 6", Wnd.m_CurrentRank.text);
        // The flag only shows on the country page.
        Assert.False(Wnd.m_CurrentCountry.enabled);
        Assert.True(Press(Wnd.UI_LastWeekBtn));
        Assert.Equal("1 Yui 8800", Shown()[0]);
        Assert.Equal("My rank: 8", Wnd.m_CurrentRank.text);
        // The friend page reads the player's this_rank or last_rank by the week shown.
        Assert.True(Press(Wnd.UI_FriendBtn));
        Assert.Equal(new[] { "1 Haruto 8100", "2 Jiwoo 6700", "3 Mina 5200", "4 Olivia 1200" }, Shown());
        Assert.Equal("My rank: 3", Wnd.m_CurrentRank.text);
        Assert.True(Press(Wnd.UI_LastWeekBtn));
        Assert.Equal("1 Olivia 5800", Shown()[0]);
        Assert.Equal("My rank: 2", Wnd.m_CurrentRank.text);
        // This week's friend list is already kept, so no request goes out and the rank goes back
        // to 3.
        Assert.False(Press(Wnd.UI_ThisWeekBtn));
        Assert.Equal("My rank: 3", Wnd.m_CurrentRank.text);
    }

    [Fact]
    public void AKeptReplyIsShownUntilItExpires()
    {
        Press(() => Open(g_Server.Port));
        M2C_RankCountry kept = GData.g_PlayerData.m_RankCountryThisWeek;
        Press(Wnd.UI_PlayerBtn);
        Assert.False(Press(Wnd.UI_CountryBtn));
        Assert.Same(kept, GData.g_PlayerData.m_RankCountryThisWeek);
        Assert.Equal("1 KR 21800", Shown()[0]);

        // Setting expire one second before the game clock makes the kept reply stale, so the next
        // visit to the page sends a new request and replaces it.
        kept.expire = GData.g_PlayerData.GetTime().AddSeconds(-1);
        Press(Wnd.UI_PlayerBtn);
        Assert.True(Press(Wnd.UI_CountryBtn));
        Assert.NotSame(kept, GData.g_PlayerData.m_RankCountryThisWeek);
    }

    static void AssertFailed()
    {
        Assert.Empty(Shown());
        Assert.Equal("My country's rank: --", Wnd.m_CurrentRank.text);
        Assert.Equal("Could not reach the server. Please try again.", TipWnd.g_Self.m_Comment.text);
    }

    [Fact]
    public void NoServerOrNoAnswerGivesAnEmptyListAndATip()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;

        // Accepted but never answered: the same after 10 s of frames.
        Open(port);
        TcpClient peer = listener.AcceptTcpClient();
        // The window's first request on opening is the country list.
        Assert.IsType<C2M_RankCountry>(new JalbevoSocketPackageModule.BinaryUnpacker(peer.GetStream()).ReadMessage());
        System.Threading.Thread.Sleep(20);
        // The request waits 10 s of game time: at 9.8 s the loading window is still up, and by
        // 10.2 s it has closed with the failure.
        Game.Frames(9.8f, 0.1f);
        Assert.NotNull(GeneralWnd<LoadingWnd>.g_Self);
        Game.Frames(0.4f, 0.1f);
        Assert.Null(GeneralWnd<LoadingWnd>.g_Self);
        AssertFailed();

        // Closing the window keeps the main connection: the next send goes over it.
        Wnd.UI_Close();
        Engine.Frame(0.02f);
        Assert.True(Wnd == null);
        // The timeout stops the read below from blocking the test forever if nothing arrives.
        peer.ReceiveTimeout = 5000;
        NetworkTask.ConnMain.Send(new C2M_RankPlayer());
        Assert.IsType<C2M_RankPlayer>(new JalbevoSocketPackageModule.BinaryUnpacker(peer.GetStream()).ReadMessage());
        peer.Close();

        listener.Stop();
        // With the listener stopped, the connect itself fails, and the window shows the same empty
        // list and tip.
        Press(() => Open(port));
        AssertFailed();
    }

    [Fact]
    public void ActivitiesOpenByStageAndByTheDialog()
    {
        Press(() => Open(g_Server.Port));
        Assert.True(Wnd.m_ActivityBtn.gameObject.activeSelf);
        Press(Wnd.UI_ActivityBtn);
        Assert.Equal(B2C_CreateBattle.Mode.Irairabou, Wnd.m_Mode);
        Assert.Equal("Irairabou", Wnd.m_CurrentActivityBtn.GetComponentInChildren<Text>().text);
        // The this-week button is hidden on an activity page.
        Assert.False(Wnd.m_ThisWeekBtn.gameObject.activeSelf);
        Assert.Equal("1 Olivia 990", Shown()[0]);
        Assert.Equal("My rank: 4", Wnd.m_CurrentRank.text);

        Wnd.UI_OtherActivityBtn();
        // The dialog opens on the mode shown now; choosing another mode closes it and loads that
        // activity's list.
        Assert.Equal(B2C_CreateBattle.Mode.Irairabou, GeneralWnd<ActivityDialog>.g_Self.m_Mode);
        Press(() => GeneralWnd<ActivityDialog>.g_Self.UI_Choose((int)B2C_CreateBattle.Mode.CollectCoin));
        Assert.Null(GeneralWnd<ActivityDialog>.g_Self);
        Assert.Equal("Coin Rush", Wnd.m_CurrentActivityBtn.GetComponentInChildren<Text>().text);
        Assert.Equal("1 Yui 2400", Shown()[0]);
        Assert.Equal("My rank: 6", Wnd.m_CurrentRank.text);
    }

    [Fact]
    public void ScrollingRefreshesOnlyTheRowsInTheBandOfFiveChains()
    {
        Press(() => Open(g_Server.Port));
        Press(Wnd.UI_PlayerBtn);
        // Five row objects serve the whole list, and four of them are in view at the top.
        Assert.Equal(5, Wnd.m_Layout.childCount);
        Assert.Equal(new[] { "1 Seojun 9900", "2 Emma 9400", "3 Haruto 8100", "4 Yui 7300" }, Shown());
        Wnd.UI_Scroll(new Vector2(0, 0.5f));
        // Index 7 is in chain 2, at y = -92 - 94 * 7.
        Assert.Equal(new[] { -468f, -562f, -656f, -750f }, Wnd.m_Layout.GetComponentsInChildren<PlayerRankObj>()
            .Where(r => r.enabled).Select(r => r.m_Position.y).OrderByDescending(y => y).ToArray());
        Assert.Equal(new[] { "5 Jiwoo 6700", "6 Mina 5200", "7 Chen 4500", "8 Mei 3900" }, Shown());
        // Child 2 has moved down to hold index 7.
        Assert.Equal(-750f, Wnd.m_Layout.GetChild(2).localPosition.y);
    }

    [Fact]
    public void RuleOpensItsWindow()
    {
        Press(() => Open(g_Server.Port));
        Wnd.UI_Rule();
        Assert.True(GeneralWnd<RankRuleWnd>.g_Self.gameObject.activeSelf);
    }
}
