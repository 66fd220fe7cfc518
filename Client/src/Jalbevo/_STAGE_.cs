namespace Jalbevo
{
    /// <summary>
    /// The stages table: each stage's battle mode and its name in each language.
    /// </summary>
    public class _STAGE_ : XmlData<uint, _STAGE_>
    {
        public B2C_CreateBattle.Mode m_Mode;
        public string[] name;

        /// <summary>
        /// An activity is a stage of its own ranking: every mode but the regular battle.
        /// </summary>
        public bool IsActivity()
        {
            return m_Mode != B2C_CreateBattle.Mode.OB;
        }
    }
}
