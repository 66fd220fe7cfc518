/*
 * Defines a message with no fields of its own: Pack, Unpack, Append and Parse only pass through to
 * ProtocolData, and the text form wraps the base text in braces.
 */
namespace Jalbevo
{
    public class C2B_ShareScreenShot : ProtocolData
    {
        public C2B_ShareScreenShot()
        {
        }

        public C2B_ShareScreenShot(BinaryUnpacker unpacker)
        {
            Unpack(unpacker);
        }

        public C2B_ShareScreenShot(string p)
        {
            Parse(p);
        }

        public override uint Header
        {
            get {return 4361916;}
        }

        public override void Pack(BinaryPacker packer)
        {
            base.Pack(packer);
        }

        public override void Unpack(BinaryUnpacker unpacker)
        {
            base.Unpack(unpacker);
        }

        public override void Append(System.Text.StringBuilder builder)
        {
            builder.Append("{");
            base.Append(builder);
            builder.Append("}");
        }

        /// <summary>
        /// Skips to just past '{', lets the base class read, then skips any remaining characters up
        /// to and past the closing '}'.
        /// </summary>
        public override void Parse(string p, ref int offset)
        {
            while (offset < p.Length && p[offset] != '{') ++offset; ++offset;
            base.Parse(p, ref offset);
            while (offset < p.Length && p[offset] != '}') ++offset; ++offset;
        }
    }
}
