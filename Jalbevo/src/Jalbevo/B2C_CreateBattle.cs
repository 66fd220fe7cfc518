/*
 * Enumerates the modes a battle reported by B2C_CreateBattle can run in.
 */
namespace Jalbevo
{
    public class B2C_CreateBattle
    {
        public enum Mode
        {
            OB,
            Irairabou,
            CollectCoin,
            TowerDefense
        }
    }
}
