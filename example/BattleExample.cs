/*
 * Boots the host, creates the battle window, points its camera at a six-vertex stage of its own
 * and sets three stage objects. It then prints every object with a nonzero Aid nine times, a
 * quarter second apart, along with any sounds playing. Obj builds the DB_StageObj records that
 * SetObjs takes, and Print lists the live objects. After an empty SetObjs it reports the effect
 * children left in the scene, whether each earlier object is still active and still holds its
 * data, and what the scene holds half a second later.
 */
using System;
using System.Linq;
using Jalbevo;
using UnityEngine;

/// <summary>
/// Opens the battle window on a small stage of its own (a square and a flap folded toward the
/// camera) and gives it a player, a bullet with a skill and a jumper; then takes them away.
/// </summary>
public static class BattleExample
{
    /// <summary>
    /// The color is stored as the enum's int value, so the record carries the number rather than
    /// the enum.
    /// </summary>
    static DB_StageObj Obj(long aid, DB_StageObj.Color color, int skill, float t0, Vector3 position, Vector3 tangent, int triangle)
    {
        return new DB_StageObj { aid = aid, color = (int)color, cast_skill = skill, t0 = t0, position = position, tangent = tangent, triangle = triangle };
    }

    static void Print(BattleWnd wnd, string when)
    {
        // Objects with Aid 0 are left out. Sorting by Aid keeps the lines in the same order from
        // one print to the next.
        foreach (BattleObj obj in wnd.m_Scene.GetComponentsInChildren<BattleObj>().Where(o => o.Aid != 0).OrderBy(o => o.Aid))
            Console.WriteLine("{0,5} {1} {2,-8} at {3} triangle {4} tangent {5}{6}", when, obj.Aid, obj.GetType().Name,
                obj.Transform.position, obj.m_Data.triangle, obj.m_Data.tangent, obj.Jumping ? " (in the air)" : "");
    }

    static void PrintSounds()
    {
        foreach (AudioSource s in GeneralWnd<AudioManager>.g_Self.GetComponents<AudioSource>().Where(s => s.isPlaying))
            Console.WriteLine("      sound {0}", s.clip.name);
    }

    public static void Run()
    {
        Console.WriteLine("== battle ==");
        Host.Boot(7000);
        BattleWnd wnd = GeneralWnd<BattleWnd>.Create(GameMainObj.GetCanvas.transform, "ResGUI/BattleWnd/BattleWnd");
        wnd.m_SceneCamera.transform.position = new Vector3(90, 50, -300);
        wnd.SelfAid = 1;
        wnd.ObjShow(true);
        // Indices come three per triangle, so the 12 give 4 triangles. Triangle 0 is vertices 0,
        // 1, 2 and triangle 2 is vertices 2, 3, 4. Vertex 4 sits at z = -60, so triangles 2 and 3
        // leave the z = 0 plane.
        wnd.SetGeometry(new Vector3[] { new Vector3(0, 0, 0), new Vector3(0, 100, 0), new Vector3(100, 0, 0), new Vector3(100, 100, 0), new Vector3(180, 0, -60), new Vector3(180, 100, -60) },
            new int[] { 0, 1, 2, 1, 3, 2, 2, 3, 4, 3, 5, 4 });
        Console.WriteLine("stage: triangles 0 and 1 a square in z = 0, 2 and 3 a flap folded to z = -60 beyond x = 100");

        wnd.SetObjs(new DB_StageObj[]
        {
            Obj(1, DB_StageObj.Color.Player1, 0, 0, new Vector3(20, 60, 0), new Vector3(60, 0, 0), 0),
            Obj(2, DB_StageObj.Color.BlueBullet, 1, 0, new Vector3(30, 30, 0), new Vector3(30, -80, 0), 0),
            Obj(3, DB_StageObj.Color.Monster0, 2, -1, new Vector3(50, 20, 0), new Vector3(30, 0, 0), 0),
        });
        Console.WriteLine("placed: player 1, bullet 2 (skill 1: orbit effect), jumper 3 (1 s in the air, skill 2: warning)");
        PrintSounds();
        float start = Time.time;
        // i runs 0 to 8, giving nine prints. Only the first eight Host.Frames calls pass 0.25 s,
        // so 8 × 0.25 = 2 s pass between the first and last print.
        for (int i = 0; i <= 8; ++i)
        {
            Print(wnd, (Time.time - start).ToString("0.00"));
            Host.Frames(i < 8 ? 0.25f : 0, 0.025f);
        }

        // The objects are collected before SetObjs empties the stage so they can still be
        // inspected after removal, whether they were deactivated or not.
        BattleObj[] objs = wnd.m_Scene.GetComponentsInChildren<BattleObj>().Where(o => o.Aid != 0).OrderBy(o => o.Aid).ToArray();
        wnd.SetObjs(new DB_StageObj[0]);
        // Direct children without a BattleObj are treated as effect holders, and the names of
        // their own children are listed.
        Console.WriteLine("all taken away; effects left in the scene: {0}", string.Join(", ", wnd.m_Scene.Cast<Transform>()
            .Where(t => t.GetComponent<BattleObj>() == null).SelectMany(t => t.Cast<Transform>()).Select(t => t.name)));
        foreach (BattleObj obj in objs)
            Console.WriteLine("      {0}: {1}, data {2}", obj.name, obj.gameObject.activeSelf ? "still shown" : "hidden in the pool", obj.m_Data == null ? "cleared" : "kept");
        Host.Frames(0.1f);
        PrintSounds();
        Host.Frames(0.4f);
        Console.WriteLine("      scene after 0.5 s: {0} children, {1} shown", wnd.m_Scene.childCount, wnd.m_Scene.GetComponentsInChildren<BattleObj>().Count(o => o.gameObject.activeSelf));
    }
}
