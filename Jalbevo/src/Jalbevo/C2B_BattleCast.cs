/*
 * Defines a fieldless battle message: only its Header, which ReadMessage uses to pick this class,
 * sets it apart from the base ProtocolData.
 */
namespace Jalbevo
{
    /// <summary>
    /// Client-to-server battle request sent when the player casts a skill. The Header alone identifies it.
    /// </summary>
    public class C2B_BattleCast : ProtocolData
    {
        public C2B_BattleCast()
        {
        }

        public C2B_BattleCast(BinaryUnpacker unpacker)
        {
            Unpack(unpacker);
        }

        public C2B_BattleCast(string p)
        {
            Parse(p);
        }

        public override uint Header
        {
            get {return 5849213;}
        }

        public override void Append(System.Text.StringBuilder builder)
        {
            builder.Append("{");
            base.Append(builder);
            builder.Append("}");
        }

        /// <summary>
        /// Skips to the opening brace, lets the base parse its part, then skips past the closing
        /// brace, so any extra text inside is ignored.
        /// </summary>
        public override void Parse(string p, ref int offset)
        {
            while (offset < p.Length && p[offset] != '{') ++offset; ++offset;
            base.Parse(p, ref offset);
            while (offset < p.Length && p[offset] != '}') ++offset; ++offset;
        }
    }
}
