/*
 * Defines a battle message that carries no fields of its own, only its Header and whatever the
 * base ProtocolData holds. Its text form wraps the base part in braces.
 */
namespace Jalbevo
{
    /// <summary>
    /// Client-to-server battle request sent when the player speeds up. The Header alone identifies it.
    /// </summary>
    public class C2B_BattleAcceleration : ProtocolData
    {
        public C2B_BattleAcceleration()
        {
        }

        /// <summary>
        /// Used by BinaryUnpacker.ReadMessage, which registers only types with both this and a
        /// parameterless constructor.
        /// </summary>
        public C2B_BattleAcceleration(BinaryUnpacker unpacker)
        {
            Unpack(unpacker);
        }

        public C2B_BattleAcceleration(string p)
        {
            Parse(p);
        }

        public override uint Header
        {
            get {return 3172604;}
        }

        public override void Append(System.Text.StringBuilder builder)
        {
            builder.Append("{");
            base.Append(builder);
            builder.Append("}");
        }

        public override void Parse(string p, ref int offset)
        {
            while (offset < p.Length && p[offset] != '{') ++offset; ++offset;
            base.Parse(p, ref offset);
            while (offset < p.Length && p[offset] != '}') ++offset; ++offset;
        }
    }
}
