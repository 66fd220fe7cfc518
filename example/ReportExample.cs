/*
 * Shows the battle report for a won tower-defense result and watches it for 3 s. SetData on
 * ReportWnd is followed by reading ReportTowerDefenseWnd from its g_Self. That window's texts,
 * horizontal position and particle effects are printed at 31 instants 0.1 s apart. The reward text
 * and the two reward rows come last.
 */
using System;
using System.Linq;
using Jalbevo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens the battle's result window with a won tower-defense result of its own (a new personal
/// record and a milestone reached in this battle), plays 3 s of frames and prints what the report
/// shows every 0.1 s, then the two reward rows.
/// </summary>
public static class ReportExample
{
    static string Effects(ReportTowerDefenseWnd report)
    {
        // A particle system counts as playing only when its object is active in the hierarchy and
        // isPlaying is true. A system playing on an inactive object is therefore listed as
        // stopped.
        return string.Join(", ", report.GetComponentsInChildren<ParticleSystem>()
            .Select(p => p.name + " under " + p.transform.parent.name + (p.gameObject.activeInHierarchy && p.isPlaying ? " playing" : " stopped")));
    }

    static void Row(Text label)
    {
        Console.WriteLine("  {0}", label.text);
        // Every sibling under the label's parent is taken as one part of the row, and the label
        // itself is skipped.
        foreach (Transform part in label.transform.parent)
        {
            if (part == label.transform)
                continue;
            Text value = part.GetComponentInChildren<Text>();
            Image icon = part.GetComponentInChildren<Image>();
            ParticleSystem effect = part.GetComponent<ParticleSystem>();
            // A part with a ParticleSystem is reported as waiting while inactive, playing while
            // active and running, and played when active but finished. Any other part shows its
            // Text if it has one, otherwise its Image's sprite name.
            Console.WriteLine("    {0}: {1}", part.name, effect != null ? "effect " + (!part.gameObject.activeSelf ? "waiting" : effect.isPlaying ? "playing" : "played")
                : value != null ? "reward " + value.text : "reward icon " + icon.sprite.name);
        }
    }

    public static void Run()
    {
        Console.WriteLine("== report ==");
        Host.Boot(7000);
        // current_kill 31 equals best_kill and beats old_record 18, which makes the new personal
        // record.
        B2C_FinishTowerDefenseBattle result = new B2C_FinishTowerDefenseBattle { win = true, achieving_total = true, achieving_best = true,
            old_record = 18, server_best_kill = 25, total_kill = 120, best_kill = 31, quest_kill = 40, current_kill = 31 };
        Console.WriteLine("result: won {0} kills, old record {1}, server best {2}, total {3}", result.current_kill, result.old_record, result.server_best_kill, result.total_kill);
        GeneralWnd<ReportWnd>.Create(GameMainObj.GetCanvas.transform, "ResGUI/ReportWnd/ReportWnd").ObjShow(true);
        GeneralWnd<ReportWnd>.g_Self.SetData(result);
        ReportTowerDefenseWnd report = GeneralWnd<ReportTowerDefenseWnd>.g_Self;
        Console.WriteLine("{0} {1}, {2} {3}, {4} {5}", report.m_ServerBestText.text, report.m_ServerBestValue.text,
            report.m_SelfBestText.text, report.m_SelfBestValue.text, report.m_WinCountText.text, report.m_WinCountValue.text);
        // i runs 0 to 30, giving prints at t = 0.0 to 3.0, each followed by 0.1 s of frames.
        for (int i = 0; i <= 30; ++i)
        {
            Console.WriteLine("t {0:0.0}: x {1,5:0.0}, kills {2,2}, server best {3}, my best {4}; effects: {5}", i * 0.1f, report.transform.position.x,
                report.m_CurrentValue.text, report.m_ServerBestValue.text, report.m_SelfBestValue.text, Effects(report));
            Host.Frames(0.1f);
        }
        Console.WriteLine(report.m_RewardText0.text);
        Row(report.m_RewardText1);
        Row(report.m_RewardText2);
    }
}
