/// <summary>
/// The player's own object in battle.
/// </summary>
public class SelfObj : BattleObj
{
}
