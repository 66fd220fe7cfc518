/*
 * Exercises the game's shared tip box, the tutorial's send bypass and real socket sends over
 * loopback, each test on a freshly booted game. Frames are stepped with Engine.Frame or Game.Until
 * because destruction and network results only show up after a frame runs.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Jalbevo;
using JalbevoSocketPackageModule;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    [Fact]
    public void TipBoxShowsGrowsAndClosesAfterItsCallback()
    {
        GameMainObj main = Game.Boot();
        string seen = null;
        // The callback reads TipWnd.g_Self, so the test passes only if UI_OK runs the callback
        // before it clears g_Self.
        TipWnd.Create("one\ntwo\nthree\nfour", () => seen = TipWnd.g_Self.m_Comment.text);
        TipWnd tip = TipWnd.g_Self;
        Assert.Same(main.m_Canvas.transform, tip.transform.parent);
        Assert.True(tip.gameObject.activeSelf);
        Assert.Equal("OK", tip.m_OkText.text);
        // Four lines of 14 are two lines (28) above the base size.
        Assert.Equal(28, tip.m_Bg.rectTransform.sizeDelta.y);
        // The OK button moves down by half the growth: 28 / 2 = 14.
        Assert.Equal(-14, tip.m_OkButton.rectTransform.anchoredPosition.y);

        tip.UI_OK();
        Assert.True(Game.Played("ResDATA/SOUND/OK"));
        Assert.Equal("one\ntwo\nthree\nfour", seen);
        Assert.Null(TipWnd.g_Self);
        Engine.Frame(0.02f);
        // Destroy takes effect at the end of a frame, and a destroyed Unity object compares equal
        // to null, so this holds only after the frame.
        Assert.True(tip == null);
    }

    [Fact]
    public void AnExclusiveTipDropsLaterOnes()
    {
        Game.Boot();
        TipWnd.Create("first");
        // Without exclusivity, the later Create leaves g_Self showing the newer text.
        TipWnd.Create("second");
        Assert.Equal("second", TipWnd.g_Self.m_Comment.text);
        TipWnd.g_Self.SetExclusive();
        bool called = false;
        // Once the box is exclusive, the third text is dropped and its callback never runs, even
        // after the box is closed.
        TipWnd.Create("third", () => called = true);
        Assert.Equal("second", TipWnd.g_Self.m_Comment.text);
        TipWnd.g_Self.UI_OK();
        Assert.False(called);
    }

    [Fact]
    public void TutorialAnswersEverySendAndRestoresTheBypassBefore()
    {
        GameMainObj main = Game.Boot();
        // A separate NetworkTask is set as the bypass first, so the test can see the tutorial put
        // it back on close.
        NetworkTask before = main.gameObject.AddComponent<NetworkTask>();
        NetworkTask.g_ConnBypass = before;
        GeneralWnd<TutorialWnd>.Create(main.m_Canvas.transform, "ResGUI/TutorialWnd/TutorialWnd").ObjShow(true);
        Engine.Frame(0.02f);

        // While the tutorial is open, every send reports OK at once; each battle message advances
        // m_Step, but the rank request leaves it at 2.
        Assert.Equal(NetworkResult.State.OK, NetworkTask.ConnMain.Send(new C2B_BattleAcceleration()).state);
        Assert.Equal(1, TutorialWnd.g_Self.m_Step);
        Assert.Equal(NetworkResult.State.OK, NetworkTask.ConnMain.Send("127.0.0.1", 1, new C2B_BattleCast()).state);
        Assert.Equal(2, TutorialWnd.g_Self.m_Step);
        Assert.Equal(NetworkResult.State.OK, NetworkTask.ConnMain.Send(new C2M_RankCountry()).state);
        Assert.Equal(2, TutorialWnd.g_Self.m_Step);

        TutorialWnd.DestroyWnd();
        Engine.Frame(0.02f);
        Assert.Same(before, NetworkTask.g_ConnBypass);
    }

    [Fact]
    public void SendDeliversTheFramedMessageOrFails()
    {
        Game.Boot();
        // Port 0 lets the system pick a free loopback port.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        NetworkResult result = NetworkTask.ConnMain.Send("127.0.0.1", port, new C2M_RankPlayer { aid = 1001, this_week = true });
        using (TcpClient peer = listener.AcceptTcpClient())
        {
            C2M_RankPlayer got = (C2M_RankPlayer)new BinaryUnpacker(peer.GetStream()).ReadMessage();
            Assert.Equal(1001, got.aid);
            Assert.True(got.this_week);
        }
        Game.Until(() => result.state != NetworkResult.State.WAIT);
        Assert.Equal(NetworkResult.State.OK, result.state);

        listener.Stop();
        NetworkTask.ConnMain.Disconnect();
        // The listener is stopped and the main connection dropped, so the next send cannot connect
        // and ends in FAIL.
        result = NetworkTask.ConnMain.Send("127.0.0.1", port, new C2M_RankCountry());
        Game.Until(() => result.state != NetworkResult.State.WAIT);
        Assert.Equal(NetworkResult.State.FAIL, result.state);
    }
}
