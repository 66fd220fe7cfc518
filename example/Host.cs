using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// Boots the stand-in engine with GameMainObj as the game's scene does, and plays frames.
/// </summary>
public static class Host
{
    public static GameMainObj Boot(int port)
    {
        if (NetworkTask.ConnMain != null)
            NetworkTask.ConnMain.Disconnect();
        Engine.Reset();
        GData.g_PlayerData = new PlayerData();
        GameObject root = new GameObject("GameMainObj");
        root.SetActive(false);
        GameMainObj main = root.AddComponent<GameMainObj>();
        main.m_Canvas = new GameObject("Canvas").AddComponent<Canvas>();
        main.m_Canvas.transform.SetParent(root.transform, false);
        main.m_MainCamera = new GameObject("MainCamera").AddComponent<Camera>();
        main.m_MainCamera.transform.SetParent(root.transform, false);
        main.m_MainCamera.orthographic = true;
        main.m_MainCamera.orthographicSize = 360;
        main.m_MainIP = "127.0.0.1";
        main.m_MainPort = port;
        root.SetActive(true);
        Engine.Frame(0.02f);
        return main;
    }

    public static void Frames(float seconds, float step = 0.02f)
    {
        for (float t = 0; t < seconds - step / 2; t += step)
            Engine.Frame(step);
    }

    /// <summary>
    /// Plays frames until done (a reply from another thread), for at most 10 s of real time.
    /// </summary>
    public static void Until(Func<bool> done, float step = 0.02f)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!done() && DateTime.Now < end)
        {
            Engine.Frame(step);
            Thread.Sleep(2);
        }
    }
}
