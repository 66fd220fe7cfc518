/*
 * Enumerates the states a battle update can report.
 */
namespace Jalbevo
{
    public class B2C_UpdateBattle
    {
        public enum State
        {
            Running,
            Win,
            Clear
        }
    }
}
