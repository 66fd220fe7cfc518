using System;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in is one shared scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as its scene does: GameMainObj with a canvas and a main camera.
/// </summary>
static class Game
{
    public static GameMainObj Boot(int port = 7000)
    {
        Engine.Reset();
        if (NetworkTask.ConnMain != null)
            NetworkTask.ConnMain.Disconnect();
        NetworkTask.g_ConnBypass = null;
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
    /// Plays frames until done, giving background threads a moment between frames.
    /// </summary>
    public static void Until(Func<bool> done, float step = 0.02f)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!done() && DateTime.Now < end)
        {
            Engine.Frame(step);
            Thread.Sleep(2);
        }
        Assert.True(done());
    }
}
