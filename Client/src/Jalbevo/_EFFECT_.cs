namespace Jalbevo
{
    /// <summary>
    /// The effects table: when an effect plays (state), what it loads (obj: a sound or a prefab)
    /// and after how many ms (delay).
    /// </summary>
    public class _EFFECT_ : XmlData<uint, _EFFECT_>
    {
        public enum State
        {
            Orbit,
            Warn,
            Explode
        }

        public State state;
        public string obj;
        public int delay;
    }
}
