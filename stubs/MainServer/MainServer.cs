// Stand-in for the game's main server (TCP): answers the client's rank requests, computed from a
// player list file, with the Jalbevo messages.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Jalbevo;
using JalbevoSocketPackageModule;

namespace MainServerStub
{
    public class MainServer
    {
        private readonly List<DB_RANK_DATA> m_Players = new List<DB_RANK_DATA>();
        private readonly Dictionary<long, long[]> m_Friends = new Dictionary<long, long[]>();
        private readonly List<TcpClient> m_Clients = new List<TcpClient>();
        private readonly TcpListener m_Listener;

        public MainServer(int port)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "players.csv")))
            {
                string[] f = line.Split(',');
                long aid;
                if (line.StartsWith("#") || f.Length < 9 || !long.TryParse(f[0], out aid))
                    continue;
                m_Players.Add(new DB_RANK_DATA
                {
                    aid = aid, name = f[1].Trim(), country = f[2].Trim(),
                    this_score = Int(f[3]), last_score = Int(f[4]),
                    best_irairabou = Int(f[5]), best_collect_coin = Int(f[6]), best_tower_defense = Int(f[7])
                });
                m_Friends[aid] = f[8].Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(long.Parse).ToArray();
            }
        }

        public int Port
        {
            get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            m_Listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "MainServer accept" }.Start();
        }

        public void Stop()
        {
            m_Listener.Stop();
            lock (m_Clients)
            {
                foreach (TcpClient client in m_Clients)
                    client.Close();
                m_Clients.Clear();
            }
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = m_Listener.AcceptTcpClient();
                    lock (m_Clients)
                        m_Clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true, Name = "MainServer connection" }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                BinaryUnpacker unpacker = new BinaryUnpacker(stream);
                BinaryPacker packer = new BinaryPacker(stream);
                while (true)
                {
                    ProtocolData reply = Answer(unpacker.ReadMessage());
                    if (reply != null)
                        packer.WriteMessage(reply);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
            finally
            {
                lock (m_Clients)
                    m_Clients.Remove(client);
                client.Close();
            }
        }

        /// <summary>
        /// The reply to one request, or null for a message that is not a rank request.
        /// </summary>
        private ProtocolData Answer(ProtocolData request)
        {
            DateTime expire = DateTime.Now.AddMinutes(5);
            if (request is C2M_RankCountry country)
            {
                DB_RANK_DATA[] rows = m_Players.GroupBy(p => p.country).Select(g => new DB_RANK_DATA
                {
                    name = g.Key, country = g.Key, this_score = g.Sum(p => p.this_score), last_score = g.Sum(p => p.last_score)
                }).ToArray();
                return new M2C_RankCountry { this_week = country.this_week, expire = expire, ranks = Rank(rows, Week(country.this_week), false) };
            }
            if (request is C2M_RankPlayer player)
            {
                DB_RANK_DATA[] ranks = Rank(Copies(m_Players), Week(player.this_week), false);
                return new M2C_RankPlayer { this_week = player.this_week, expire = expire, rank = RankOf(ranks, player.aid), ranks = ranks };
            }
            if (request is C2M_RankFriend friend)
            {
                return new M2C_RankFriend { this_week = friend.this_week, expire = expire, ranks = RankFriends(friend.aid, friend.this_week) };
            }
            if (request is C2M_RankIrairabou irairabou)
            {
                DB_RANK_DATA[] ranks = Rank(Copies(m_Players), p => p.best_irairabou, true);
                return new M2C_RankIrairabou { expire = expire, rank = RankOf(ranks, irairabou.aid), ranks = ranks };
            }
            if (request is C2M_RankCollectCoin coin)
            {
                DB_RANK_DATA[] ranks = Rank(Copies(m_Players), p => p.best_collect_coin, true);
                return new M2C_RankCollectCoin { expire = expire, rank = RankOf(ranks, coin.aid), ranks = ranks };
            }
            if (request is C2M_RankTowerDefense tower)
            {
                DB_RANK_DATA[] ranks = Rank(Copies(m_Players), p => p.best_tower_defense, true);
                return new M2C_RankTowerDefense { expire = expire, rank = RankOf(ranks, tower.aid), ranks = ranks };
            }
            return null;
        }

        /// <summary>
        /// The asker and their friends, with this_rank and last_rank among them, sorted by the week asked.
        /// </summary>
        private DB_RANK_DATA[] RankFriends(long aid, bool thisWeek)
        {
            if (!m_Friends.ContainsKey(aid))
                return new DB_RANK_DATA[0];
            HashSet<long> group = new HashSet<long>(m_Friends[aid]) { aid };
            List<DB_RANK_DATA> rows = Copies(m_Players.Where(p => group.Contains(p.aid)));
            foreach (DB_RANK_DATA row in Rank(rows, Week(false), false))
                row.last_rank = row.rank;
            foreach (DB_RANK_DATA row in Rank(rows, Week(true), false))
                row.this_rank = row.rank;
            return Rank(rows, Week(thisWeek), false);
        }

        /// <summary>
        /// The one ranking routine: sorts by score descending (ties by aid, then name), leaves out
        /// the rows scoring 0 when asked, and sets rank 1..n on the rows themselves.
        /// </summary>
        private static DB_RANK_DATA[] Rank(IEnumerable<DB_RANK_DATA> rows, Func<DB_RANK_DATA, int> score, bool skipZero)
        {
            DB_RANK_DATA[] ranked = rows.Where(r => !skipZero || score(r) > 0)
                .OrderByDescending(score).ThenBy(r => r.aid).ThenBy(r => r.name, StringComparer.Ordinal).ToArray();
            for (int i = 0; i < ranked.Length; ++i)
                ranked[i].rank = i + 1;
            return ranked;
        }

        private static Func<DB_RANK_DATA, int> Week(bool thisWeek)
        {
            return thisWeek ? (Func<DB_RANK_DATA, int>)(r => r.this_score) : r => r.last_score;
        }

        private static int RankOf(DB_RANK_DATA[] ranks, long aid)
        {
            DB_RANK_DATA row = ranks.FirstOrDefault(r => r.aid == aid);
            return row == null ? 0 : row.rank;
        }

        private static List<DB_RANK_DATA> Copies(IEnumerable<DB_RANK_DATA> rows)
        {
            return rows.Select(r =>
            {
                MemoryStream memory = new MemoryStream();
                r.Pack(new BinaryPacker(memory));
                memory.Position = 0;
                return new DB_RANK_DATA(new BinaryUnpacker(memory));
            }).ToList();
        }

        private static int Int(string text)
        {
            return int.Parse(text.Trim(), CultureInfo.InvariantCulture);
        }
    }
}
