using System;
using System.IO;

namespace JalbevoSocketPackageModule
{
    /// <summary>
    /// Writes the binary form of the protocol: the plain values of BinaryWriter, plus DateTime,
    /// nested messages and arrays of them.
    /// </summary>
    public class BinaryPacker : BinaryWriter
    {
        public BinaryPacker(Stream output) : base(output)
        {
        }

        public void Write(DateTime value)
        {
            base.Write(value.ToBinary());
        }

        public void Write(Jalbevo.ProtocolData protocol)
        {
            protocol.Pack(this);
        }

        /// <summary>
        /// The count as an int, then each element.
        /// </summary>
        public void Write<T>(T[] protocols) where T : Jalbevo.ProtocolData
        {
            base.Write(protocols.Length);
            foreach (T protocol in protocols)
                protocol.Pack(this);
        }

        /// <summary>
        /// One message on a stream: Header, body length, body.
        /// </summary>
        public void WriteMessage(Jalbevo.ProtocolData protocol)
        {
            MemoryStream body = new MemoryStream();
            protocol.Pack(new BinaryPacker(body));
            base.Write(protocol.Header);
            base.Write((int)body.Length);
            base.Write(body.ToArray());
            Flush();
        }
    }
}
