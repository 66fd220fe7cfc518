/*
 * Stands in for the connection bypass during the tutorial. Start saves the current g_ConnBypass
 * and puts this object in its place, and OnDestroy puts the saved one back. Both Send overloads
 * pass acceleration and cast protocols to the tutorial window's handlers. Every protocol gets an
 * OK result, whether it was handled or not.
 */
using Jalbevo;
using UnityEngine;

public class TutorialNetworkTask : NetworkTask
{
    public NetworkTask m_BackupBypass;

    public TutorialNetworkTask()
    { }

    protected void Start()
    {
        // The old bypass must be saved before it is overwritten, or OnDestroy would have nothing
        // to restore.
        m_BackupBypass = g_ConnBypass;
        g_ConnBypass = this;
        this.enabled = false;
    }

    protected void OnDestroy()
    {
        g_ConnBypass = m_BackupBypass;
    }

    public override Jalbevo.NetworkResult Send(Jalbevo.ProtocolData protocol)
    {
        switch ((ProtocolID)protocol.Header)
        {
            case ProtocolID.C2B_BATCENTER_ACCELERATION:
                GeneralWnd<TutorialWnd>.g_Self.OnC2B_BattleAcceleration(protocol as C2B_BattleAcceleration);
                break;
            case ProtocolID.C2B_BATCENTER_CAST:
                GeneralWnd<TutorialWnd>.g_Self.OnC2B_BattleCast(protocol as C2B_BattleCast);
                break;
        }
        // Unhandled protocols are dropped, yet the caller still sees success.
        NetworkResult ret = new NetworkResult();
        ret.state = NetworkResult.State.OK;
        return ret;
    }

    public override Jalbevo.NetworkResult Send(string ip, int port, Jalbevo.ProtocolData protocol)
    {
        // ip and port are ignored, so routing matches the single-argument overload.
        switch ((ProtocolID)protocol.Header)
        {
            case ProtocolID.C2B_BATCENTER_ACCELERATION:
                GeneralWnd<TutorialWnd>.g_Self.OnC2B_BattleAcceleration(protocol as C2B_BattleAcceleration);
                break;
            case ProtocolID.C2B_BATCENTER_CAST:
                GeneralWnd<TutorialWnd>.g_Self.OnC2B_BattleCast(protocol as C2B_BattleCast);
                break;
        }
        NetworkResult ret = new NetworkResult();
        ret.state = NetworkResult.State.OK;
        return ret;
    }
}
