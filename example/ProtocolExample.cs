/*
 * Round-trips one message of every kind and prints the results. Show packs a message into a memory
 * stream with BinaryPacker and rebuilds it through the type's BinaryUnpacker constructor. It
 * rebuilds it a second time through the type's string constructor, fed the text that Append
 * writes. Both copies are compared with the original by their text forms. Run then builds a
 * 250-row ranking and passes three rank replies into one M2B_RankOverview. It prints the
 * overview's best and qualify fields and round-trips the overview as well.
 */
using System;
using System.IO;
using System.Text;
using Jalbevo;
using JalbevoSocketPackageModule;

/// <summary>
/// Makes one message of each family, sends each through the binary and the text form, and
/// prints the text forms; then ranks a list of its own and prints the overview.
/// </summary>
public static class ProtocolExample
{
    /// <summary>
    /// The text form is whatever Append writes into an empty builder. It is both the printed output
    /// and the comparison key, so two messages count as equal when their texts match.
    /// </summary>
    static string Text(ProtocolData protocol)
    {
        StringBuilder builder = new StringBuilder();
        protocol.Append(builder);
        return builder.ToString();
    }

    static void Show(ProtocolData sent)
    {
        MemoryStream stream = new MemoryStream();
        sent.Pack(new BinaryPacker(stream));
        // Pack leaves the position at the end of the data, so without rewinding, the unpacker
        // would start past everything written.
        stream.Position = 0;
        // Activator picks the constructor by argument type. Every type passed to Show therefore
        // needs a public constructor taking a BinaryUnpacker and one taking a string, or this
        // throws MissingMethodException.
        ProtocolData fromWire = (ProtocolData)Activator.CreateInstance(sent.GetType(), new BinaryUnpacker(stream));
        ProtocolData fromText = (ProtocolData)Activator.CreateInstance(sent.GetType(), Text(sent));
        // Length is the number of packed bytes and does not depend on the rewound Position.
        Console.WriteLine("{0} ({1} bytes packed)", sent.GetType().Name, stream.Length);
        Console.WriteLine("  text:        {0}", Text(sent));
        Console.WriteLine("  binary trip: {0}", Text(fromWire) == Text(sent) ? "equal" : "DIFFERS " + Text(fromWire));
        Console.WriteLine("  text trip:   {0}", Text(fromText) == Text(sent) ? "equal" : "DIFFERS " + Text(fromText));
    }

    public static void Run()
    {
        Console.WriteLine("== protocol ==");
        // One fixed time is used for every date field, so the printed texts are the same on each
        // run.
        DateTime when = new DateTime(2026, 12, 21, 0, 0, 0);
        Show(new B2C_FinishCollectCoinBattle { win = true, achieving_best = true, old_record = 120, server_best_coin = 300, best_coin = 150 });
        Show(new B2C_FinishIrairabouBattle { win = true, perfect = true, achieving_best = true, old_record = 12, server_best_irairabou = 40, total_irairabou = 310, current_irairabou = 15, best_irairabou = 15, total_irairabou_perfect = 4, quest_irairabou = 30, quest_irairabou_perfect = 1 });
        Show(new B2C_FinishMultipleBattle { win = false, quest_score = 5, total_as_player = 21, total_as_boss = 3, total_win_battle = 9, total_finish_battle = 18, total_take_fire = 2, quest_as_player = 4, quest_stoned = 1 });
        Show(new B2C_FinishTowerDefenseBattle { win = true, achieving_total = true, achieving_best = true, old_record = 18, server_best_kill = 25, total_kill = 120, best_kill = 31, quest_kill = 40, current_kill = 31 });
        Show(new DB_FB_FRIEND_DATA { aid = 1001, fb_uid = "fb1001" });
        Show(new DB_FRIEND_GIFT_DATA { aid = 1001, score = 77, friend_gift_send = 3, friend_gift_get = 2, friend_gift_reset = when });
        Show(new DB_IRRIGATE_DATA { aid = 1001, score = 12, login_time = when.AddDays(-1) });
        Show(new DB_TICKET_DATA { aid = 1001, ticket = 6 });
        Show(new C2M_RankIrairabou { aid = 1001 });
        Show(new C2B_QuestDone { type = 2 });
        // The nested DB_TICKET_DATA checks that a message inside a message survives both trips.
        Show(new B2C_QuestDone { result = 1, quest_active = 3, activeAddCoin = 50, activeAddTicket = 1, ticketData = new DB_TICKET_DATA { aid = 1001, ticket = 7 } });
        Show(new B2M_BestTowerDefense { best_kill = 31 });
        // With no fields set, this checks that an empty message round-trips.
        Show(new C2B_ShareScreenShot());

        // A ranking of its own: 250 players, scores falling by 3 a row.
        DB_RANK_DATA[] rows = new DB_RANK_DATA[250];
        // Row i gets aid 2000 + i and rank i + 1, and its country alternates KR for even i and JP
        // for odd i. Each score falls by 3 per row: best_irairabou is 900 for row 0 and 900 - 3 ×
        // 249 = 153 for row 249.
        for (int i = 0; i < rows.Length; ++i)
            rows[i] = new DB_RANK_DATA { aid = 2000 + i, name = "player" + i, country = i % 2 == 0 ? "KR" : "JP", rank = i + 1, best_irairabou = 900 - 3 * i, best_collect_coin = 5000 - 3 * i, best_tower_defense = 800 - 3 * i };
        Show(new M2C_RankFriend { this_week = true, expire = when, ranks = new[] { rows[0], rows[1] } });
        // The irairabou and tower-defense replies carry all 250 rows but coin carries only three,
        // so the overview shows each method working on a long and a short list. Their rank fields
        // are 3, 0 and 1.
        M2C_RankIrairabou irairabou = new M2C_RankIrairabou { expire = when, rank = 3, ranks = rows };
        M2C_RankCollectCoin coin = new M2C_RankCollectCoin { expire = when, rank = 0, ranks = new[] { rows[0], rows[1], rows[2] } };
        M2C_RankTowerDefense defense = new M2C_RankTowerDefense { expire = when, rank = 1, ranks = rows };
        // _1st to _3rd are set to the aids of rows 0 to 2 before the three Get calls. Each call
        // writes into this same overview, and its fields are printed afterwards.
        M2B_RankOverview overview = new M2B_RankOverview { _1st = 2000, _2nd = 2001, _3rd = 2002 };
        irairabou.GetBestIrairabou(overview);
        coin.GetBestCollectCoin(overview);
        defense.GetBestTowerDefense(overview);
        Console.WriteLine("overview of 250 irairabou rows, 3 coin rows, 250 tower-defense rows:");
        Console.WriteLine("  irairabou best {0}, qualify {1}; coin best {2}, qualify {3}; tower defense best {4}, qualify {5}",
            overview.server_best_irairabou, overview.qualify_best_irairabou, overview.server_best_coin, overview.qualify_best_coin,
            overview.server_best_tower_defense, overview.qualify_best_tower_defense);
        Show(overview);
    }
}
