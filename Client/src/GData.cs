/// <summary>
/// The game's global data.
/// </summary>
public static class GData
{
    public static PlayerData g_PlayerData = new PlayerData();
}
