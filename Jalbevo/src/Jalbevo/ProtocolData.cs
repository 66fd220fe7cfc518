namespace Jalbevo
{
    /// <summary>
    /// Base of every message and record. The base part writes nothing of its own; a message is
    /// known on the wire by its Header.
    /// </summary>
    public class ProtocolData
    {
        public virtual uint Header
        {
            get {return 0;}
        }

        public virtual void Pack(BinaryPacker packer)
        {
        }

        public virtual void Unpack(BinaryUnpacker unpacker)
        {
        }

        public virtual void Append(System.Text.StringBuilder builder)
        {
        }

        public virtual void Parse(string p, ref int offset)
        {
        }

        public void Parse(string p)
        {
            int offset = 0;
            Parse(p, ref offset);
        }
    }
}
