using System;
using Jalbevo;

/// <summary>
/// The signed-in player's data: the account and the rank lists last received, each kept until
/// its expire.
/// </summary>
public class PlayerData
{
    public class AccountData
    {
        public long aid;
        public string country = string.Empty;
        public string fb_uid = string.Empty;
    }

    public AccountData GetAccountData = new AccountData();

    public M2C_RankCountry m_RankCountryThisWeek;
    public M2C_RankCountry m_RankCountryLastWeek;
    public M2C_RankPlayer m_RankPlayerThisWeek;
    public M2C_RankPlayer m_RankPlayerLastWeek;
    public M2C_RankFriend m_RankFriendThisWeek;
    public M2C_RankFriend m_RankFriendLastWeek;
    public M2C_RankIrairabou m_RankIrairabou;
    public M2C_RankCollectCoin m_RankCollectCoin;
    public M2C_RankTowerDefense m_RankTowerDefense;

    /// <summary>
    /// The game clock.
    /// </summary>
    public DateTime GetTime()
    {
        return DateTime.Now;
    }
}
