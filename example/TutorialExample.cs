/*
 * Opens the tutorial window, runs one frame and reports the type of NetworkTask.g_ConnBypass. It
 * then sends two battle messages and a rank request through ConnMain, printing each result's state
 * with the tutorial step. After the window is destroyed and another frame runs, it reports the
 * bypass again.
 */
using System;
using Jalbevo;
using UnityEngine;

/// <summary>
/// Opens the tutorial window and sends through the main connection as the battle does; the
/// tutorial's bypass answers and moves the tutorial on.
/// </summary>
public static class TutorialExample
{
    static void Send(string what, NetworkResult result)
    {
        // The Send call in the argument runs first, so the step printed is the one left after that
        // send.
        Console.WriteLine("{0}: result {1}, tutorial step {2}", what, result.state, TutorialWnd.g_Self.m_Step);
    }

    public static void Run()
    {
        Console.WriteLine("== tutorial ==");
        GameMainObj main = Host.Boot(7000);
        GeneralWnd<TutorialWnd>.Create(GameMainObj.GetCanvas.transform, "ResGUI/TutorialWnd/TutorialWnd").ObjShow(true);
        Engine.Frame(0.02f);
        Console.WriteLine("tutorial open: bypass {0}", NetworkTask.g_ConnBypass == null ? "none" : NetworkTask.g_ConnBypass.GetType().Name);
        Send("acceleration through ConnMain", NetworkTask.ConnMain.Send(new C2B_BattleAcceleration()));
        Send("cast through ConnMain", NetworkTask.ConnMain.Send(new C2B_BattleCast()));
        // This overload gets the main server's address and port from the GameMainObj returned by
        // Host.Boot.
        Send("rank request to " + main.m_MainIP + ":" + main.m_MainPort, NetworkTask.ConnMain.Send(main.m_MainIP, main.m_MainPort, new C2M_RankCountry { this_week = true }));
        TutorialWnd.DestroyWnd();
        Engine.Frame(0.02f);
        Console.WriteLine("tutorial closed: bypass {0}", NetworkTask.g_ConnBypass == null ? "none" : NetworkTask.g_ConnBypass.GetType().Name);
    }
}
