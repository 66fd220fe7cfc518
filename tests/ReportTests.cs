/*
 * Checks the tower-defense result window: its labels and starting values, the timed slide-in and
 * count-up, the reward milestone rows with their effects, and the milestone lookup in _ACHIEVE_.
 * Open builds the general ReportWnd and hands it a result; after SetData, the tower-defense window
 * exists as its child. Won is a winning result whose old record, 18, is below best_kill, 31.
 */
using System.Linq;
using Jalbevo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ReportTests
{
    static B2C_FinishTowerDefenseBattle Won()
    {
        return new B2C_FinishTowerDefenseBattle { win = true, achieving_total = true, achieving_best = true,
            old_record = 18, server_best_kill = 25, total_kill = 120, best_kill = 31, quest_kill = 40, current_kill = 31 };
    }

    // Opens the result window as the game does and gives it the result.
    static ReportTowerDefenseWnd Open(B2C_FinishTowerDefenseBattle result)
    {
        Game.Boot();
        GeneralWnd<ReportWnd>.Create(GameMainObj.GetCanvas.transform, "ResGUI/ReportWnd/ReportWnd").ObjShow(true);
        GeneralWnd<ReportWnd>.g_Self.SetData(result);
        return GeneralWnd<ReportTowerDefenseWnd>.g_Self;
    }

    static ParticleSystem Effect(Component under, string name)
    {
        // Searches the whole row under the component's parent, so it finds effects that are
        // siblings of the text; it returns null when no effect has that name.
        return under.transform.parent.GetComponentsInChildren<ParticleSystem>().FirstOrDefault(p => p.name == name);
    }

    [Fact]
    public void ValuesShowTheOldRecordFirstAndCountFromZero()
    {
        ReportTowerDefenseWnd report = Open(Won());
        Assert.Same(GeneralWnd<ReportWnd>.g_Self.transform, report.transform.parent);
        Assert.Equal(new[] { "Server best", "My best", "Total kills", "Rewards" },
            new[] { report.m_ServerBestText.text, report.m_SelfBestText.text, report.m_WinCountText.text, report.m_RewardText0.text });
        // My best starts at the old record, not at best_kill, and the current value starts at 0 so
        // it can be counted up.
        Assert.Equal(new[] { "25", "18", "120", "0" },
            new[] { report.m_ServerBestValue.text, report.m_SelfBestValue.text, report.m_WinCountValue.text, report.m_CurrentValue.text });

        B2C_FinishTowerDefenseBattle first = Won();
        first.old_record = 0;
        first.current_kill = 9;
        report = Open(first);
        // With no old record, My best shows best_kill (31) at once, and the current value shows
        // current_kill, 9.
        Assert.Equal("31", report.m_SelfBestValue.text);
        Assert.Equal("9", report.m_CurrentValue.text);
    }

    [Fact]
    public void AnimationSlidesInCountsUpThenStartsTheNewMilestones()
    {
        ReportTowerDefenseWnd report = Open(Won());
        // The window starts 640 to the right and is at 0 after 0.32 s.
        Assert.Equal(640, report.transform.position.x);
        Game.Frames(0.32f);
        Assert.Equal(0, report.transform.position.x);
        // The count holds at 0 until about 0.92 s, is part way at 1.22 s, and reaches
        // current_kill, 31, by 1.52 s.
        Game.Frames(0.6f);
        Assert.Equal("0", report.m_CurrentValue.text);
        Game.Frames(0.3f);
        int counting = int.Parse(report.m_CurrentValue.text);
        Assert.InRange(counting, 1, 30);
        Game.Frames(0.3f);
        Assert.Equal("31", report.m_CurrentValue.text);
        Assert.False(Effect(report.m_RewardText1, "2025").gameObject.activeSelf);

        Game.Frames(0.42f);
        // The server best and the personal record count up to best_kill with their effects.
        Assert.Equal("31", report.m_ServerBestValue.text);
        Assert.Equal("31", report.m_SelfBestValue.text);
        Assert.NotNull(report.m_ServerBestValue.GetComponentsInChildren<ParticleSystem>().FirstOrDefault(p => p.name == "2023"));
        Assert.NotNull(report.m_SelfBestValue.GetComponentsInChildren<ParticleSystem>().FirstOrDefault(p => p.name == "2022"));
        ParticleSystem reached = Effect(report.m_RewardText1, "2025");
        // Both milestone rows play their "2025" effect once the count-up is done.
        Assert.True(reached.gameObject.activeSelf && reached.isPlaying);
        Assert.True(Effect(report.m_RewardText2, "2025").isPlaying);
        Game.Frames(1.2f);
        // The "2022" effect under My best is removed 1.2 s later.
        Assert.Null(report.m_SelfBestValue.GetComponentsInChildren<ParticleSystem>().FirstOrDefault(p => p.name == "2022"));
    }

    [Fact]
    public void MilestoneRowsShowTheNextRewardAndHowItWasReached()
    {
        Game.Boot();
        Transform ticket = GameMainObj.Load<ReportTowerDefenseWnd>("ResGUI/ReportWnd/ReportTowerDefenseWnd").m_PreTicketObj.transform.parent;
        // The prefab's icon parent is moved before Open and reset right after, so the rows built
        // in between copy x 300 and z 7, and later tests see it at zero.
        ticket.localPosition = new Vector3(300, 0, 7);
        ReportTowerDefenseWnd report = Open(Won());
        ticket.localPosition = Vector3.zero;
        // Each row's icon is placed at its own prefab's x and z.
        Transform icon = report.m_RewardText2.transform.parent.Cast<Transform>().Single(t => t.name == "m_PreTicketObj");
        Vector3 own = report.m_PreTicketObj.transform.parent.position;
        Assert.Equal(new Vector3(own.x, report.m_RewardText2.transform.position.y, own.z), icon.position);
        Assert.Equal("Total kills 300", report.m_RewardText1.text);
        Assert.Equal("ResGUI/Head/12", report.m_RewardText1.transform.parent.GetComponentsInChildren<Image>().Single().sprite.name);
        // The best-kills row looks its milestone up from the old record: 18 gives 20.
        Assert.Equal("Best kills 20", report.m_RewardText2.text);
        Assert.Equal("1", report.m_RewardText2.transform.parent.GetComponentsInChildren<Text>().Last().text);

        B2C_FinishTowerDefenseBattle before = Won();
        // With neither milestone newly reached, the rows show the lookup result with the "2026"
        // effect instead; 1200 is past the last total milestone, so the row gets 1000.
        before.achieving_total = before.achieving_best = false;
        before.total_kill = 1200;
        report = Open(before);
        Assert.Equal("Total kills 1000", report.m_RewardText1.text);
        Assert.Equal("1000", report.m_RewardText1.transform.parent.GetComponentsInChildren<Text>().Last().text);
        Assert.True(Effect(report.m_RewardText1, "2026").isPlaying);
        Assert.Equal("Best kills 20", report.m_RewardText2.text);
        Assert.NotNull(Effect(report.m_RewardText2, "2026"));
    }

    [Fact]
    public void FindNextOrCurrentTakesTheFirstMilestoneNotBelowElseTheLast()
    {
        Assert.Equal(50, _ACHIEVE_.FindNextOrCurrent(_ACHIEVE_.Type.TowerDefenseTotal, 0).need);
        // A milestone equal to the value is not below it, so 100 gives 100 rather than the next
        // milestone.
        Assert.Equal(100, _ACHIEVE_.FindNextOrCurrent(_ACHIEVE_.Type.TowerDefenseTotal, 100).need);
        Assert.Equal(30, _ACHIEVE_.FindNextOrCurrent(_ACHIEVE_.Type.TowerDefenseMax, 21).need);
        // Past the last milestone, 5000 gets the last one, 1000.
        Assert.Equal(1000, _ACHIEVE_.FindNextOrCurrent(_ACHIEVE_.Type.TowerDefenseTotal, 5000).need);
    }

    [Fact]
    public void NoCountUpOnALoss()
    {
        B2C_FinishTowerDefenseBattle lost = Won();
        lost.win = false;
        ReportTowerDefenseWnd report = Open(lost);
        // On a loss, the current value jumps from 0 to 31 without counting, and the bests keep the
        // received 25 and 18 instead of counting up.
        Assert.Equal("0", report.m_CurrentValue.text);
        Game.Frames(0.34f);
        Assert.Equal("31", report.m_CurrentValue.text);
        Game.Frames(2f);
        Assert.Equal("25", report.m_ServerBestValue.text);
        Assert.Equal("18", report.m_SelfBestValue.text);
    }
}
