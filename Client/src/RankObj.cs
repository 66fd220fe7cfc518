using Jalbevo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a ranking list. Rows of a chain share one GameObject: Copy() adds a component with
/// the same Texts, and the row that Refresh runs on moves the object to its m_Position.
/// </summary>
public class RankObj<T> : GeneralObj where T : RankObj<T>
{
    public Text m_Rank;
    public Text m_Name;
    public Text m_Score;

    public Vector3 m_Position;
    protected DB_RANK_DATA m_Data;

    public void SetData(DB_RANK_DATA data)
    {
        m_Data = data;
    }

    public T Copy()
    {
        T copy = gameObject.AddComponent<T>();
        copy.m_Rank = m_Rank;
        copy.m_Name = m_Name;
        copy.m_Score = m_Score;
        return copy;
    }

    public override void Refresh()
    {
        base.Refresh();
        transform.localPosition = m_Position;
        m_Rank.text = m_Data.rank.ToString();
        m_Name.text = m_Data.name;
        m_Score.text = GetScore().ToString();
    }

    protected virtual int GetScore()
    {
        return 0;
    }
}
