namespace Jalbevo
{
    public static class FlagExtension
    {
        /// <summary>
        /// True when bit number bit of flag is set.
        /// </summary>
        public static bool IsFlag(this int flag, int bit)
        {
            return (flag & (1 << bit)) != 0;
        }
    }
}
