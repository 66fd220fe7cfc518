using System;

/// <summary>
/// The host's part: plays each job of the game's scripts and prints what they show.
/// dotnet run --project example -- &lt;protocol|tip|tutorial|rank|report|all&gt;
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string job = args.Length > 0 ? args[0] : "all";
        bool all = job == "all";
        if (all || job == "protocol") ProtocolExample.Run();
        if (all || job == "tip") TipExample.Run();
        if (all || job == "tutorial") TutorialExample.Run();
        if (all || job == "rank") RankExample.Run();
        if (all || job == "report") ReportExample.Run();
        if (all || job == "battle") BattleExample.Run();
        return 0;
    }
}
