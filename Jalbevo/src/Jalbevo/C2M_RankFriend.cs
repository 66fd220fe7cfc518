/*
 * Carries four fields of a friend-ranking request in a fixed order: this_week, aid, token and
 * fb_uid. Pack, Unpack, Append and Parse all follow that order after the base part.
 */
namespace Jalbevo
{
    /// <summary>
    /// Client-to-main-server request for the ranking among the asking player's friends; token and
    /// fb_uid are empty when the player is not signed in to Facebook.
    /// </summary>
    public class C2M_RankFriend : ProtocolData
    {
        public bool            this_week;
        public long            aid;
        /// <summary>
        /// The strings start empty rather than null.
        /// </summary>
        public string          token = string.Empty;
        public string          fb_uid = string.Empty;

        private static Utility.Parser< bool > 	_this_week = bool.Parse;
		private static Utility.Parser< long > 	_aid = long.Parse;

        public C2M_RankFriend()
        {
        }

        public C2M_RankFriend(BinaryUnpacker unpacker)
        {
            Unpack(unpacker);
        }

        public C2M_RankFriend(string p)
        {
            Parse(p);
        }

        public override uint Header
        {
            get {return 5512790;}
        }

        public override void Pack(BinaryPacker packer)
        {
            base.Pack(packer);
            packer.Write(this_week);
            packer.Write(aid);
            // This order differs from C2M_RankPlayer, which writes aid before this_week. Each
            // class must read back exactly what it writes.
            packer.Write(token);
            packer.Write(fb_uid);
        }

        public override void Unpack(BinaryUnpacker unpacker)
        {
            base.Unpack(unpacker);
            this_week = unpacker.ReadBoolean();
            aid = unpacker.ReadInt64();
            token = unpacker.ReadString();
            fb_uid = unpacker.ReadString();
        }

        public override void Append(System.Text.StringBuilder builder)
        {
            builder.Append("{");
            base.Append(builder);
			builder.Append(this_week);
			builder.Append(",");
			builder.Append(aid);
			builder.Append(",");
			// Strings are appended raw. Utility.Parse ends a value at the first ',' or '}', so a
			// token containing either does not come back intact from the text form.
			builder.Append(token);
			builder.Append(",");
			builder.Append(fb_uid);
			builder.Append(",");
            builder.Append("}");
        }

        public override void Parse(string p, ref int offset)
        {
            while (offset < p.Length && p[offset] != '{') ++offset; ++offset;
            base.Parse(p, ref offset);
			// Each field is read only while the text has not reached '}'. A shorter text leaves
			// the remaining fields at their defaults, so "{<base>True,5,}" keeps token and fb_uid
			// empty.
			if(offset < p.Length && p[offset] != '}') this_week = Utility.Parse(p, _this_week, ref offset);
			if(offset < p.Length && p[offset] != '}') aid = Utility.Parse(p, _aid, ref offset);
			if(offset < p.Length && p[offset] != '}') token = Utility.Parse(p, ref offset);
			if(offset < p.Length && p[offset] != '}') fb_uid = Utility.Parse(p, ref offset);
            while (offset < p.Length && p[offset] != '}') ++offset; ++offset;
        }
    }
}
