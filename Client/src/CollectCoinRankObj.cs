/// <summary>
/// A row of the coin-collecting activity ranking: the player's best.
/// </summary>
public class CollectCoinRankObj : RankObj<CollectCoinRankObj>
{
    protected override int GetScore()
    {
        return m_Data.best_collect_coin;
    }
}
