/*
 * Sends protocol messages over one TCP connection and brings replies back to Unity's main thread.
 * Send packs the message and chains the socket write onto m_Sending, so writes run one at a time
 * off the main thread. Write opens the connection when there is none or the target changed, and
 * starts a Receive thread for it. Receive queues each decoded reply in m_Received, and Update
 * drains that queue every frame. m_Lock guards m_Client and its target, which Write, Receive and
 * Disconnect can all reach at once.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Jalbevo;
using JalbevoSocketPackageModule;
using UnityEngine;

/// <summary>
/// A connection to a server. It connects on the first send; a send's result is WAIT until the
/// message is written, then OK, or FAIL when the connection is refused or drops. Replies are read
/// on a background thread and handled in Update on the main thread. While g_ConnBypass is set,
/// every send goes to it instead.
/// </summary>
public class NetworkTask : MonoBehaviour
{
    public static NetworkTask ConnMain;
    public static NetworkTask g_ConnBypass;

    protected readonly object m_Lock = new object();
    protected Task m_Sending = Task.CompletedTask;
    protected TcpClient m_Client;
    protected string m_IP;
    protected int m_Port;
    protected ConcurrentQueue<ProtocolData> m_Received = new ConcurrentQueue<ProtocolData>();

    public virtual NetworkResult Send(ProtocolData protocol)
    {
        // The != this test keeps the bypass object from handing a send back to itself.
        if (g_ConnBypass != null && g_ConnBypass != this)
            return g_ConnBypass.Send(protocol);
        return Send(GeneralWnd<GameMainObj>.g_Self.m_MainIP, GeneralWnd<GameMainObj>.g_Self.m_MainPort, protocol);
    }

    public virtual NetworkResult Send(string ip, int port, ProtocolData protocol)
    {
        if (g_ConnBypass != null && g_ConnBypass != this)
            return g_ConnBypass.Send(ip, port, protocol);

        // ContinueWith starts each write after the previous task ends, whether or not it failed,
        // and Write turns every exception into FAIL.
        NetworkResult result = new NetworkResult();
        MemoryStream message = new MemoryStream();
        new BinaryPacker(message).WriteMessage(protocol);
        // Sends come from the main thread; each is written after the one before.
        m_Sending = m_Sending.ContinueWith(_ => Write(ip, port, message.ToArray(), result));
        // The result returns before the write has run; its state changes later on a thread-pool
        // thread, so callers poll it.
        return result;
    }

    private void Write(string ip, int port, byte[] message, NetworkResult result)
    {
        lock (m_Lock)
        {
            try
            {
                // A new connection is needed when none is open or the send targets a different ip
                // or port; the old one is closed first.
                if (m_Client == null || m_IP != ip || m_Port != port)
                {
                    Close();
                    TcpClient client = new TcpClient();
                    client.Connect(ip, port);
                    // m_Client is set only after Connect succeeds, so a refused connection leaves
                    // it null and the next send tries again.
                    m_Client = client;
                    m_IP = ip;
                    m_Port = port;
                    // Each connection gets its own background receive thread, which does not keep
                    // the process alive on exit.
                    new Thread(() => Receive(client)) { IsBackground = true }.Start();
                }
                m_Client.GetStream().Write(message, 0, message.Length);
                result.state = NetworkResult.State.OK;
            }
            catch (Exception)
            {
                Close();
                result.state = NetworkResult.State.FAIL;
            }
        }
    }

    private void Receive(TcpClient client)
    {
        try
        {
            BinaryUnpacker reader = new BinaryUnpacker(client.GetStream());
            while (true)
            {
                ProtocolData protocol = reader.ReadMessage();
                // ReadMessage returns null for an unknown header; such messages are dropped and
                // reading goes on.
                if (protocol != null)
                    m_Received.Enqueue(protocol);
            }
        }
        catch (Exception)
        {
            // The connection closed or dropped; the next send connects again.
            lock (m_Lock)
            {
                // After a reconnect this thread's client is no longer m_Client, and the check
                // keeps an old reader from closing the new connection.
                if (m_Client == client)
                    Close();
            }
        }
    }

    /// <summary>
    /// Callers hold m_Lock. m_IP and m_Port are kept, but a null m_Client alone makes Write
    /// reconnect.
    /// </summary>
    private void Close()
    {
        if (m_Client != null)
            m_Client.Close();
        m_Client = null;
    }

    public void Disconnect()
    {
        lock (m_Lock)
        {
            Close();
        }
    }

    protected void Update()
    {
        ProtocolData protocol;
        // Empties the whole queue each frame, so several replies can be handled in one frame.
        while (m_Received.TryDequeue(out protocol))
        {
            // A rank reply fills its slot, shows on an open ranking window and ends the loading.
            PlayerData data = GData.g_PlayerData;
            RankWnd wnd = GeneralWnd<RankWnd>.g_Self;
            // For example, an M2C_RankPlayer with this_week false replaces m_RankPlayerLastWeek.
            switch ((ProtocolID)protocol.Header)
            {
                case ProtocolID.M2C_RANK_COUNTRY:
                    M2C_RankCountry country = (M2C_RankCountry)protocol;
                    if (country.this_week) data.m_RankCountryThisWeek = country; else data.m_RankCountryLastWeek = country;
                    if (wnd != null) wnd.SetData(country);
                    break;
                case ProtocolID.M2C_RANK_PLAYER:
                    M2C_RankPlayer player = (M2C_RankPlayer)protocol;
                    if (player.this_week) data.m_RankPlayerThisWeek = player; else data.m_RankPlayerLastWeek = player;
                    if (wnd != null) wnd.SetData(player);
                    break;
                case ProtocolID.M2C_RANK_FRIEND:
                    M2C_RankFriend friend = (M2C_RankFriend)protocol;
                    if (friend.this_week) data.m_RankFriendThisWeek = friend; else data.m_RankFriendLastWeek = friend;
                    if (wnd != null) wnd.SetData(friend);
                    break;
                case ProtocolID.M2C_RANK_IRAIRABOU:
                    data.m_RankIrairabou = (M2C_RankIrairabou)protocol;
                    if (wnd != null) wnd.SetData(data.m_RankIrairabou);
                    break;
                case ProtocolID.M2C_RANK_COLLECT_COIN:
                    data.m_RankCollectCoin = (M2C_RankCollectCoin)protocol;
                    if (wnd != null) wnd.SetData(data.m_RankCollectCoin);
                    break;
                case ProtocolID.M2C_RANK_TOWER_DEFENSE:
                    data.m_RankTowerDefense = (M2C_RankTowerDefense)protocol;
                    if (wnd != null) wnd.SetData(data.m_RankTowerDefense);
                    break;
                default:
                    // Other messages skip the loading-window teardown below.
                    continue;
            }
            GeneralWnd<LoadingWnd>.DestroyWnd();
        }
    }
}
