/*
 * Carries aid then this_week, in that order, in both the binary and the text form of a
 * player-ranking request.
 */
namespace Jalbevo
{
    /// <summary>
    /// Client-to-main-server request for the player ranking of this or last week, with the
    /// asking player's aid.
    /// </summary>
    public class C2M_RankPlayer : ProtocolData
    {
        public long            aid;
        public bool            this_week;

        /// <summary>
        /// Parsers are static delegates shared by every instance.
        /// </summary>
        private static Utility.Parser< long > 	_aid = long.Parse;
		private static Utility.Parser< bool > 	_this_week = bool.Parse;

        public C2M_RankPlayer()
        {
        }

        public C2M_RankPlayer(BinaryUnpacker unpacker)
        {
            Unpack(unpacker);
        }

        public C2M_RankPlayer(string p)
        {
            Parse(p);
        }

        public override uint Header
        {
            get {return 14903617;}
        }

        public override void Pack(BinaryPacker packer)
        {
            base.Pack(packer);
            // Unpack reads aid with ReadInt64 and then this_week with ReadBoolean, so this order
            // must stay matched.
            packer.Write(aid);
            packer.Write(this_week);
        }

        public override void Unpack(BinaryUnpacker unpacker)
        {
            base.Unpack(unpacker);
            aid = unpacker.ReadInt64();
            this_week = unpacker.ReadBoolean();
        }

        public override void Append(System.Text.StringBuilder builder)
        {
            builder.Append("{");
            base.Append(builder);
			// For aid 42 and this_week true, the fields append as "42,True," after the base part.
			builder.Append(aid);
			builder.Append(",");
			builder.Append(this_week);
			builder.Append(",");
            builder.Append("}");
        }

        public override void Parse(string p, ref int offset)
        {
            while (offset < p.Length && p[offset] != '{') ++offset; ++offset;
            base.Parse(p, ref offset);
			// Fields stop at '}', so text holding only aid leaves this_week false.
			if(offset < p.Length && p[offset] != '}') aid = Utility.Parse(p, _aid, ref offset);
			if(offset < p.Length && p[offset] != '}') this_week = Utility.Parse(p, _this_week, ref offset);
            while (offset < p.Length && p[offset] != '}') ++offset; ++offset;
        }
    }
}
