/*
 * Carries one flag, this_week, in both the binary and the text form of a ranking request, after
 * the base ProtocolData part.
 */
namespace Jalbevo
{
    /// <summary>
    /// Client-to-main-server request for the country ranking of this or last week.
    /// </summary>
    public class C2M_RankCountry : ProtocolData
    {
        public bool            this_week;

        /// <summary>
        /// Parser for the text form, held once per class.
        /// </summary>
        private static Utility.Parser< bool > 	_this_week = bool.Parse;

        public C2M_RankCountry()
        {
        }

        public C2M_RankCountry(BinaryUnpacker unpacker)
        {
            Unpack(unpacker);
        }

        public C2M_RankCountry(string p)
        {
            Parse(p);
        }

        public override uint Header
        {
            get {return 8047352;}
        }

        public override void Pack(BinaryPacker packer)
        {
            base.Pack(packer);
            // Pack and Unpack must keep the same order: base first, then the flag as one boolean.
            packer.Write(this_week);
        }

        public override void Unpack(BinaryUnpacker unpacker)
        {
            base.Unpack(unpacker);
            this_week = unpacker.ReadBoolean();
        }

        public override void Append(System.Text.StringBuilder builder)
        {
            builder.Append("{");
            base.Append(builder);
			// A bool appends as "True" or "False", which bool.Parse reads back.
			builder.Append(this_week);
			builder.Append(",");
            builder.Append("}");
        }

        public override void Parse(string p, ref int offset)
        {
            while (offset < p.Length && p[offset] != '{') ++offset; ++offset;
            base.Parse(p, ref offset);
			// When the text closes with '}' before the flag, this_week keeps its default false.
			if(offset < p.Length && p[offset] != '}') this_week = Utility.Parse(p, _this_week, ref offset);
            while (offset < p.Length && p[offset] != '}') ++offset; ++offset;
        }
    }
}
