namespace Jalbevo
{
    /// <summary>
    /// The skills table: each skill's effect ids (an id names a group of _EFFECT_ rows).
    /// </summary>
    public class _SKILL_ : XmlData<uint, _SKILL_>
    {
        public uint[] effects;
    }
}
