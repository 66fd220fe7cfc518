/*
 * Checks that each protocol message and record survives both of its serialized forms, binary and
 * text. Fill gives every public field a distinct value through reflection, and Same compares the
 * decoded copy field by field. Other tests pin the text parser's rules for short, long and nested
 * input, and show how the rank-overview values are taken from rank lists.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using Jalbevo;
using JalbevoSocketPackageModule;
using Xunit;

public class ProtocolTests
{
    // Gives every public field its own value (neighbouring bools differ), so a field read or
    // written out of order shows up as a changed value.
    static int g_Next;
    internal static T Fill<T>(T protocol, int rows = 3) where T : ProtocolData
    {
        foreach (FieldInfo f in protocol.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // g_Next is never reset, so values differ across fields, rows and whole messages
            // within a run.
            int n = ++g_Next;
            Type t = f.FieldType;
            if (t == typeof(bool)) f.SetValue(protocol, n % 2 == 0);
            else if (t == typeof(int)) f.SetValue(protocol, n * 7);
            else if (t == typeof(uint)) f.SetValue(protocol, (uint)n * 11);
            else if (t == typeof(long)) f.SetValue(protocol, n * 100000000000L);
            else if (t == typeof(string)) f.SetValue(protocol, "s" + n);
            else if (t == typeof(DateTime)) f.SetValue(protocol, new DateTime(2026, 12, 14, 10, 0, 0).AddSeconds(n));
            else if (t.IsArray)
            {
                Array a = Array.CreateInstance(t.GetElementType(), rows);
                for (int i = 0; i < rows; ++i)
                    a.SetValue(Fill((ProtocolData)Activator.CreateInstance(t.GetElementType())), i);
                f.SetValue(protocol, a);
            }
            else f.SetValue(protocol, Fill((ProtocolData)Activator.CreateInstance(t)));
        }
        return protocol;
    }

    internal static void Same(object expected, object actual)
    {
        // Nested messages are compared field by field, arrays by length and then element by
        // element, and everything else, null included, with Assert.Equal.
        if (expected is ProtocolData)
        {
            Assert.Equal(expected.GetType(), actual.GetType());
            foreach (FieldInfo f in expected.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                Same(f.GetValue(expected), f.GetValue(actual));
        }
        else if (expected is Array)
        {
            Assert.Equal(((Array)expected).Length, ((Array)actual).Length);
            for (int i = 0; i < ((Array)expected).Length; ++i)
                Same(((Array)expected).GetValue(i), ((Array)actual).GetValue(i));
        }
        else
            Assert.Equal(expected, actual);
    }

    internal static string Text(ProtocolData protocol)
    {
        StringBuilder builder = new StringBuilder();
        protocol.Append(builder);
        return builder.ToString();
    }

    // Both round trips go through the message's own constructors, as the wire does.
    static void RoundTrips(ProtocolData sent)
    {
        MemoryStream stream = new MemoryStream();
        sent.Pack(new BinaryPacker(stream));
        stream.Position = 0;
        Same(sent, Activator.CreateInstance(sent.GetType(), new BinaryUnpacker(stream)));
        // Pack's output must be read back exactly: equal fields, and a stream position at the end,
        // so no bytes are left over.
        Assert.Equal(stream.Length, stream.Position);
        // The text form is checked the same way: the Append output is passed to the message's
        // string constructor.
        Same(sent, Activator.CreateInstance(sent.GetType(), Text(sent)));
    }

    [Theory]
    [InlineData(typeof(B2C_FinishCollectCoinBattle))]
    [InlineData(typeof(B2C_FinishIrairabouBattle))]
    [InlineData(typeof(B2C_FinishMultipleBattle))]
    [InlineData(typeof(B2C_FinishTowerDefenseBattle))]
    public void BattleResultsRoundTripWithTheirBasePart(Type type)
    {
        foreach (bool win in new[] { true, false })
        {
            // The cast to the base lets win be set for every type, so both values of the base's
            // win flag are covered for each derived result.
            B2C_FinishBattle sent = Fill((B2C_FinishBattle)Activator.CreateInstance(type));
            sent.win = win;
            RoundTrips(sent);
        }
    }

    [Theory]
    [InlineData(typeof(DB_FB_FRIEND_DATA))]
    [InlineData(typeof(DB_FRIEND_GIFT_DATA))]
    [InlineData(typeof(DB_IRRIGATE_DATA))]
    [InlineData(typeof(DB_TICKET_DATA))]
    public void RecordsRoundTrip(Type type)
    {
        RoundTrips(Fill((ProtocolData)Activator.CreateInstance(type)));
    }

    [Theory]
    [InlineData(typeof(M2C_RankFriend))]
    [InlineData(typeof(C2M_RankIrairabou))]
    [InlineData(typeof(C2M_RankCollectCoin))]
    [InlineData(typeof(C2M_RankTowerDefense))]
    [InlineData(typeof(M2C_RankIrairabou))]
    [InlineData(typeof(M2C_RankCollectCoin))]
    [InlineData(typeof(M2C_RankTowerDefense))]
    public void RankMessagesRoundTripWithNoRowsAndSeveral(Type type)
    {
        // Zero rows checks that empty arrays round trip in both forms; four rows checks a list of
        // several.
        RoundTrips(Fill((ProtocolData)Activator.CreateInstance(type), 0));
        RoundTrips(Fill((ProtocolData)Activator.CreateInstance(type), 4));
    }

    [Theory]
    [InlineData(typeof(M2B_RankOverview))]
    [InlineData(typeof(B2M_BestIrairabou))]
    [InlineData(typeof(B2M_BestCollectCoin))]
    [InlineData(typeof(B2M_BestTowerDefense))]
    [InlineData(typeof(C2B_QuestDone))]
    [InlineData(typeof(B2C_QuestDone))]
    [InlineData(typeof(C2B_ShareScreenShot))]
    public void RewardBoardAndScreenShotRoundTrip(Type type)
    {
        RoundTrips(Fill((ProtocolData)Activator.CreateInstance(type)));
    }

    static DB_RANK_DATA[] Rows(int count)
    {
        DB_RANK_DATA[] rows = new DB_RANK_DATA[count];
        for (int i = 0; i < count; ++i)
            rows[i] = new DB_RANK_DATA { best_irairabou = 5000 - i, best_collect_coin = 6000 - i, best_tower_defense = 7000 - i };
        return rows;
    }

    [Fact]
    public void RankOverviewTakesTheBestAndThe200thRow()
    {
        M2B_RankOverview overview = new M2B_RankOverview();
        // With 250 rows, the best is row 0 (5000) and the 200th row is index 199, 5000 - 199 =
        // 4801. With 200 rows the 200th is 6000 - 199 = 5801. With 199 rows there is no 200th row,
        // so the tower-defense qualify value is 0.
        new M2C_RankIrairabou { ranks = Rows(250) }.GetBestIrairabou(overview);
        new M2C_RankCollectCoin { ranks = Rows(200) }.GetBestCollectCoin(overview);
        new M2C_RankTowerDefense { ranks = Rows(199) }.GetBestTowerDefense(overview);
        Assert.Equal(new[] { 5000, 4801, 6000, 5801, 7000, 0 }, new[] { overview.server_best_irairabou, overview.qualify_best_irairabou,
            overview.server_best_coin, overview.qualify_best_coin, overview.server_best_tower_defense, overview.qualify_best_tower_defense });

        // A message with no ranks set resets both values to 0, replacing the 5000 and 4801 written
        // above.
        new M2C_RankIrairabou().GetBestIrairabou(overview);
        Assert.Equal(0, overview.server_best_irairabou);
        Assert.Equal(0, overview.qualify_best_irairabou);
    }

    [Fact]
    public void TextParsingRules()
    {
        // A field missing before '}' keeps its value.
        DB_TICKET_DATA ticket = new DB_TICKET_DATA { aid = 5, ticket = 9 };
        ticket.Parse("{7,}");
        Assert.Equal(7, ticket.aid);
        Assert.Equal(9, ticket.ticket);

        // Extra values before '}' are skipped, and the closing '}' is consumed, so the enclosing
        // message parses on to its next field.
        B2C_QuestDone done = new B2C_QuestDone("{1,2,3,4,{8,6,99,98,},{},{},{},}");
        // The ticket takes 8 and 6 and drops 99 and 98, and result still holds the first value, 1.
        Assert.Equal(8, done.ticketData.aid);
        Assert.Equal(6, done.ticketData.ticket);
        Assert.Equal(1u, done.result);

        // Each row reads only the values it has before its '}': the first row leaves out the rank,
        // and the second sets it to 3.
        M2C_RankFriend friend = new M2C_RankFriend("{True,12/14/2026 10:00:00,{{1,a,KR,},{2,b,JP,3,},},}");
        Assert.Equal(new long[] { 1, 2 }, Array.ConvertAll(friend.ranks, r => r.aid));
        Assert.Equal("JP", friend.ranks[1].country);
        Assert.Equal(3, friend.ranks[1].rank);
        Assert.True(friend.this_week);
    }
}
