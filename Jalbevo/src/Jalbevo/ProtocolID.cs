namespace Jalbevo
{
    /// <summary>
    /// Each value is the Header of its message.
    /// </summary>
    public enum ProtocolID : uint
    {
        C2B_BATCENTER_ACCELERATION = 3172604,
        C2B_BATCENTER_CAST = 5849213,
        M2C_RANK_COUNTRY = 9265431,
        M2C_RANK_PLAYER = 12740186,
        M2C_RANK_FRIEND = 16609277,
        M2C_RANK_IRAIRABOU = 10374493,
        M2C_RANK_COLLECT_COIN = 7447737,
        M2C_RANK_TOWER_DEFENSE = 7196959
    }
}
