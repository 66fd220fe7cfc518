/// <summary>
/// A row of the irairabou activity ranking: the player's best.
/// </summary>
public class IrairabouRankObj : RankObj<IrairabouRankObj>
{
    protected override int GetScore()
    {
        return m_Data.best_irairabou;
    }
}
