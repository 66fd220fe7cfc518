/*
 * Carries a country ranking reply: the this_week flag, the expiry time and an array of
 * DB_RANK_DATA rows, in that order in both forms after the base part. NetworkTask.Update stores it
 * in the this-week or last-week slot according to the flag.
 */
namespace Jalbevo
{
    /// <summary>
    /// Main-server-to-client reply with the country ranking of this or last week, kept by the
    /// client until expire.
    /// </summary>
    public class M2C_RankCountry : ProtocolData
    {
        public bool            this_week;
        public System.DateTime expire;
        /// <summary>
        /// Starts as an empty array, so a reply with no rows still has a usable ranks.
        /// </summary>
        public DB_RANK_DATA[]  ranks = new DB_RANK_DATA[0];

        private static Utility.Parser< bool > 	_this_week = bool.Parse;
		private static Utility.Parser< System.DateTime > 	_expire = System.DateTime.Parse;

        public M2C_RankCountry()
        {
        }

        public M2C_RankCountry(BinaryUnpacker unpacker)
        {
            Unpack(unpacker);
        }

        public M2C_RankCountry(string p)
        {
            Parse(p);
        }

        public override uint Header
        {
            get {return 9265431;}
        }

        public override void Pack(BinaryPacker packer)
        {
            base.Pack(packer);
            packer.Write(this_week);
            packer.Write(expire);
            packer.Write(ranks);
        }

        public override void Unpack(BinaryUnpacker unpacker)
        {
            base.Unpack(unpacker);
            this_week = unpacker.ReadBoolean();
            // ReadDateTime decodes an Int64 with DateTime.FromBinary, so the packed expire must be
            // in ToBinary form.
            expire = unpacker.ReadDateTime();
            // The rows come as an Int32 count followed by each row's Unpack; a count of 0 gives an
            // empty array.
            ranks = unpacker.ReadProtocolArray<DB_RANK_DATA>();
        }

        public override void Append(System.Text.StringBuilder builder)
        {
            builder.Append("{");
            base.Append(builder);
			builder.Append(this_week);
			builder.Append(",");
			builder.Append(expire);
			builder.Append(",");
			Utility.AppendProtocols<DB_RANK_DATA>(builder, ranks);
			builder.Append(",");
            builder.Append("}");
        }

        public override void Parse(string p, ref int offset)
        {
            while (offset < p.Length && p[offset] != '{') ++offset; ++offset;
            base.Parse(p, ref offset);
			if(offset < p.Length && p[offset] != '}') this_week = Utility.Parse(p, _this_week, ref offset);
			if(offset < p.Length && p[offset] != '}') expire = Utility.Parse(p, _expire, ref offset);
			// ranks is parsed as a nested list "{row,row,}", each row being the text form of a
			// DB_RANK_DATA.
			if(offset < p.Length && p[offset] != '}') ranks = Utility.ParseProtocols<DB_RANK_DATA>(p, ref offset).ToArray();
            while (offset < p.Length && p[offset] != '}') ++offset; ++offset;
        }
    }
}
