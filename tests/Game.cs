using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one shared scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as the host does (example/Host.cs) and plays frames.
/// </summary>
static class Game
{
    public static GameMainObj Boot(int port = 7000)
    {
        return Host.Boot(port);
    }

    public static void Frames(float seconds, float step = 0.02f)
    {
        Host.Frames(seconds, step);
    }

    /// <summary>
    /// Whether the sound player has played the clip of this path.
    /// </summary>
    public static bool Played(string clip)
    {
        return GeneralWnd<AudioManager>.g_Self.GetComponents<AudioSource>().Any(s => s.clip != null && s.clip.name == clip);
    }

    public static void Until(Func<bool> done, float step = 0.02f)
    {
        Host.Until(done, step);
        Assert.True(done());
    }
}
