using Jalbevo;

/// <summary>
/// The tutorial battle's window. It brings a TutorialNetworkTask, which answers every send while
/// the window is open; a speed-up or a skill cast moves the tutorial on one step.
/// </summary>
public class TutorialWnd : GeneralWnd<TutorialWnd>
{
    public int m_Step;

    protected void Awake()
    {
        gameObject.AddComponent<TutorialNetworkTask>();
    }

    public void OnC2B_BattleAcceleration(C2B_BattleAcceleration protocol)
    {
        ++m_Step;
    }

    public void OnC2B_BattleCast(C2B_BattleCast protocol)
    {
        ++m_Step;
    }
}
