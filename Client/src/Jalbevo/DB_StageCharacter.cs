namespace Jalbevo
{
    /// <summary>
    /// A stage object that is a character: what it is doing and its buffs (bits by
    /// BattleChar.BuffType).
    /// </summary>
    public class DB_StageCharacter : DB_StageObj
    {
        public enum Animation
        {
            IDLE,
            RUN,
            ATTACK,
            HURT,
            DIE
        }

        public int animation;
        public int buff_flag;
    }
}
