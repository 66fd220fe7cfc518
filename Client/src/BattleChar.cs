/// <summary>
/// A character in battle. The buffs are bit numbers of DB_StageCharacter.buff_flag.
/// </summary>
public class BattleChar
{
    public enum BuffType
    {
        Grass,
        Swamp,
        Air,
        Dizzy,
        ManaCircle,
        Paralysis,
        Blind,
        Confuse,
        Highlighted,
        Help,
        Teleport,
        FakeSwapper,
        FakeMonster
    }
}
