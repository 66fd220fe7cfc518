/*
 * Declares a record type that adds no fields to DB_DATA; only the braces of its text form are its
 * own.
 */
namespace Jalbevo
{
    /// <summary>
    /// Record with no fields of its own; its text form is "{&lt;base&gt;}".
    /// </summary>
    public class DB_COIN_DATA : DB_DATA
    {
        public DB_COIN_DATA()
        {
        }

        /// <summary>
        /// Reads through the inherited Unpack, so the binary layout equals DB_DATA's.
        /// </summary>
        public DB_COIN_DATA(BinaryUnpacker unpacker)
        {
            Unpack(unpacker);
        }

        public DB_COIN_DATA(string p)
        {
            Parse(p);
        }

        public override void Append(System.Text.StringBuilder builder)
        {
            builder.Append("{");
            base.Append(builder);
            builder.Append("}");
        }

        /// <summary>
        /// Whatever follows the base part before '}' is stepped over.
        /// </summary>
        public override void Parse(string p, ref int offset)
        {
            while (offset < p.Length && p[offset] != '{') ++offset; ++offset;
            base.Parse(p, ref offset);
            while (offset < p.Length && p[offset] != '}') ++offset; ++offset;
        }
    }
}
