using UnityEngine;

namespace Jalbevo
{
    /// <summary>
    /// One object on a stage's surface as the battle server sends it: where it starts (position on
    /// triangle), its velocity along the face (tangent) and since when it moves (t0, in seconds;
    /// negative for a jump still in the air).
    /// </summary>
    public class DB_StageObj
    {
        public enum Color
        {
            Player1,
            Player2,
            Swapper,
            Monster0,
            Monster1,
            Boss0,
            Boss1,
            BlueBullet,
            RedBullet,
            YellowBullet,
            GreenBullet,
            BlueMatter,
            RedMatter,
            YellowMatter,
            GreenMatter,
            BrownMatter,
            PurpleMatter,
            FakeMatter,
            Mine,
            Bomb,
            WatchTower,
            Electric
        }

        public long aid;
        public float t0;
        public int cast_skill;
        public int color;
        public int param;
        public Vector3 position;
        public Vector3 tangent;
        public int triangle;
    }
}
