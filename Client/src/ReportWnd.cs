using Jalbevo;

/// <summary>
/// The battle's result window. It opens the report of the battle's mode under itself.
/// </summary>
public class ReportWnd : GeneralWnd<ReportWnd>
{
    /// <summary>
    /// Opens the tower-defense report with the result; the report's animations run on this
    /// window, so it must be shown first.
    /// </summary>
    public void SetData(B2C_FinishTowerDefenseBattle protocol)
    {
        GeneralWnd<ReportTowerDefenseWnd>.Create(transform, "ResGUI/ReportWnd/ReportTowerDefenseWnd");
        GeneralWnd<ReportTowerDefenseWnd>.g_Self.SetData(protocol);
        GeneralWnd<ReportTowerDefenseWnd>.g_Self.ObjShow(true);
    }
}
