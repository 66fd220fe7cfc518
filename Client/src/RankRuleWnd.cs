/// <summary>
/// The ranking's rules.
/// </summary>
public class RankRuleWnd : GeneralWnd<RankRuleWnd>
{
}
