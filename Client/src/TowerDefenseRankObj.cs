/// <summary>
/// A row of the tower-defense activity ranking: the player's best.
/// </summary>
public class TowerDefenseRankObj : RankObj<TowerDefenseRankObj>
{
    protected override int GetScore()
    {
        return m_Data.best_tower_defense;
    }
}
