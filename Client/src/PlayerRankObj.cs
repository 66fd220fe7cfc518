/// <summary>
/// A row of the player ranking: this or last week's score.
/// </summary>
public class PlayerRankObj : RankObj<PlayerRankObj>
{
    public bool ThisWeek { get; set; }

    protected override int GetScore()
    {
        return ThisWeek ? m_Data.this_score : m_Data.last_score;
    }
}
