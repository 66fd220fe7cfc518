/*
 * Drives the ranking window against a local MainServer and prints what its texts show. A fixed
 * account is signed in, then Press opens the window and presses each tab and the last-week button.
 * After each press it waits for the loading window to close and prints the rows gathered from
 * three scroll positions. Next come the activity chooser, the rule window and closing. Finally the
 * server is stopped, the player data is reset to the same account, and the window is opened again
 * to print the tip that results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalbevo;
using MainServerStub;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens the ranking window against the main server's stand-in, presses each button, scrolls
/// each list and prints what the window's Texts show; then stops the server and shows the
/// failure.
/// </summary>
public static class RankExample
{
    static RankWnd Wnd
    {
        // Wnd is looked up on every use rather than cached, because the window is created inside
        // the first Press and created again after the server stops.
        get { return GeneralWnd<RankWnd>.g_Self; }
    }

    static void Press(string button, Action press)
    {
        bool sent = false;
        press();
        // A request opens the loading window until its reply is shown.
        sent = GeneralWnd<LoadingWnd>.g_Self != null;
        // When press sent nothing, no loading window is open and this condition already holds.
        Host.Until(() => GeneralWnd<LoadingWnd>.g_Self == null);
        Console.WriteLine("{0}: {1}page {2}{3}", button, sent ? "request sent, " : "kept reply shown, ", Wnd.m_Page,
            Wnd.m_Page == RankWnd.Page.Activity ? " " + Wnd.m_CurrentActivityBtn.GetComponentInChildren<Text>().text : "");
        PrintRows();
    }

    /// <summary>
    /// Scrolls top, middle and bottom and prints the rows each shows, in list order.
    /// </summary>
    static void PrintRows()
    {
        // Rows are keyed by their negated localPosition.y, so lower rows sort later: y -40 gets
        // key 40 and comes before y -120 with key 120. A row seen at more than one scroll position
        // overwrites its single entry instead of printing twice.
        SortedDictionary<float, string> rows = new SortedDictionary<float, string>();
        // On a vertical scroll, 1 is the top of the list and 0 the bottom.
        foreach (float y in new[] { 1f, 0.5f, 0f })
        {
            Wnd.m_Scroll.normalizedPosition = new Vector2(0, y);
            Wnd.UI_Scroll(Wnd.m_Scroll.normalizedPosition);
            foreach (Transform row in Wnd.m_Layout)
            {
                // A row is printed only if one of its GeneralObj components is enabled.
                GeneralObj shown = row.GetComponents<GeneralObj>().FirstOrDefault(c => c.enabled);
                Text[] texts = row.GetComponentsInChildren<Text>();
                if (shown != null)
                    rows[-row.localPosition.y] = string.Join(" | ", texts.Select(t => t.text));
            }
        }
        foreach (KeyValuePair<float, string> row in rows)
            Console.WriteLine("    y {0,5}: {1}", -row.Key, row.Value);
        Console.WriteLine("    {0}{1}; {2}", Wnd.m_CurrentRank.text, Wnd.m_CurrentCountry.enabled ? " (flag " + Wnd.m_CurrentCountry.sprite.name + ")" : "", Wnd.m_Deadline.text);
    }

    public static void Run()
    {
        Console.WriteLine("== rank ==");
        // Port 0 lets the system choose a free port, which is read back through server.Port.
        MainServer server = new MainServer(0);
        server.Start();
        Host.Boot(server.Port);
        Console.WriteLine("main server stand-in on 127.0.0.1:{0}; signed in as aid 1001 (KR)", server.Port);
        PlayerData.AccountData account = new PlayerData.AccountData { aid = 1001, country = "KR" };
        GData.g_PlayerData.GetAccountData = account;

        Press("open", () => GeneralWnd<RankWnd>.Create(GameMainObj.GetCanvas.transform, "ResGUI/RankWnd/RankWnd").ObjShow(true));
        Press("Player", Wnd.UI_PlayerBtn);
        Press("Last week", Wnd.UI_LastWeekBtn);
        Press("Friend", Wnd.UI_FriendBtn);
        Press("Last week", Wnd.UI_LastWeekBtn);
        Press("Country", Wnd.UI_CountryBtn);
        Press("Activity", Wnd.UI_ActivityBtn);
        Wnd.UI_OtherActivityBtn();
        Console.WriteLine("Other activity: dialog open {0}", GeneralWnd<ActivityDialog>.g_Self != null);
        // UI_Choose takes the battle mode as an int, so the enum is cast.
        Press("choose Tower Defense", () => GeneralWnd<ActivityDialog>.g_Self.UI_Choose((int)B2C_CreateBattle.Mode.TowerDefense));
        Wnd.UI_Rule();
        Console.WriteLine("Rule: rule window open {0}", GeneralWnd<RankRuleWnd>.g_Self != null);
        GeneralWnd<RankRuleWnd>.DestroyWnd();
        Wnd.UI_Close();
        Host.Frames(0.1f);
        Console.WriteLine("Close: ranking window open {0}", GeneralWnd<RankWnd>.g_Self != null);

        server.Stop();
        // A new PlayerData gets only the same account, so the second open starts from that account
        // with everything else fresh.
        GData.g_PlayerData = new PlayerData();
        GData.g_PlayerData.GetAccountData = account;
        Press("server stopped, open", () => GeneralWnd<RankWnd>.Create(GameMainObj.GetCanvas.transform, "ResGUI/RankWnd/RankWnd").ObjShow(true));
        Console.WriteLine("tip: {0}", TipWnd.g_Self == null ? "none" : TipWnd.g_Self.m_Comment.text);
    }
}
