using Jalbevo;

/// <summary>
/// Lets the player pick another activity's ranking for the ranking window.
/// </summary>
public class ActivityDialog : GeneralWnd<ActivityDialog>
{
    public B2C_CreateBattle.Mode m_Mode { get; protected set; }

    public void SetData(B2C_CreateBattle.Mode mode)
    {
        m_Mode = mode;
    }

    /// <summary>
    /// The activity's button: mode is a B2C_CreateBattle.Mode.
    /// </summary>
    public void UI_Choose(int mode)
    {
        GeneralWnd<AudioManager>.g_Self.PlaySound("ResDATA/SOUND/OK");
        GeneralWnd<RankWnd>.g_Self.ChangeActivity((B2C_CreateBattle.Mode)mode);
        DestroyWnd();
    }
}
