namespace Jalbevo
{
    /// <summary>
    /// The milestones table: for each type, the count a milestone needs and its reward, in
    /// increasing need.
    /// </summary>
    public class _ACHIEVE_ : XmlData<uint, _ACHIEVE_>
    {
        public enum Type
        {
            TowerDefenseTotal,
            TowerDefenseMax
        }

        public enum Get_Type
        {
            Coin,
            Ticket,
            Char
        }

        public Type type;
        public int need;
        public Get_Type getType;
        public int getValue;

        /// <summary>
        /// The first milestone of the type whose need is not below value, else the type's last.
        /// </summary>
        public static _ACHIEVE_ FindNextOrCurrent(Type type, int value)
        {
            _ACHIEVE_ last = null;
            foreach (_ACHIEVE_ row in Rows)
            {
                if (row.type != type)
                    continue;
                if (row.need >= value)
                    return row;
                last = row;
            }
            return last;
        }
    }
}
