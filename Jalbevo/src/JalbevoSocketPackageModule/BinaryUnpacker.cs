/*
 * Decodes framed messages and nested values from a stream. A frame is a UInt32 header, an Int32
 * body length and the body. ReadMessage reads the whole frame and looks the header up in a table
 * built once by reflection. It then constructs the message from a fresh reader over the body
 * alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace JalbevoSocketPackageModule
{
    /// <summary>
    /// Reads what BinaryPacker writes, in the same order.
    /// </summary>
    public class BinaryUnpacker : BinaryReader
    {
        private static Dictionary<uint, ConstructorInfo> g_Messages;

        public BinaryUnpacker(Stream input) : base(input)
        {
        }

        public DateTime ReadDateTime()
        {
            return DateTime.FromBinary(ReadInt64());
        }

        public T ReadProtocol<T>() where T : Jalbevo.ProtocolData, new()
        {
            T protocol = new T();
            protocol.Unpack(this);
            return protocol;
        }

        public T[] ReadProtocolArray<T>() where T : Jalbevo.ProtocolData, new()
        {
            T[] protocols = new T[ReadInt32()];
            for (int i = 0; i < protocols.Length; ++i)
                protocols[i] = ReadProtocol<T>();
            return protocols;
        }

        /// <summary>
        /// Reads one message written by BinaryPacker.WriteMessage and rebuilds it from its Header
        /// with its (BinaryUnpacker) constructor; null for a Header no message has.
        /// </summary>
        public Jalbevo.ProtocolData ReadMessage()
        {
            uint header = ReadUInt32();
            int length = ReadInt32();
            byte[] body = ReadBytes(length);
            // ReadBytes returns fewer bytes at the end of the stream. Such a short frame is
            // reported as EndOfStreamException, which ends NetworkTask's receive loop.
            if (body.Length < length)
                throw new EndOfStreamException();

            if (g_Messages == null)
            {
                Dictionary<uint, ConstructorInfo> messages = new Dictionary<uint, ConstructorInfo>();
                foreach (Type type in typeof(Jalbevo.ProtocolData).Assembly.GetTypes())
                {
                    ConstructorInfo ctor = type.GetConstructor(new Type[] { typeof(BinaryUnpacker) });
                    // Only concrete ProtocolData types with both a parameterless and a
                    // BinaryUnpacker constructor qualify. The parameterless one builds an instance
                    // just to read its Header.
                    if (type.IsAbstract || ctor == null || !typeof(Jalbevo.ProtocolData).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                        continue;
                    uint id = ((Jalbevo.ProtocolData)Activator.CreateInstance(type)).Header;
                    // A Header of 0 is never registered. If two types share a Header, the later
                    // one in GetTypes order replaces the earlier.
                    if (id != 0)
                        messages[id] = ctor;
                }
                g_Messages = messages;
            }

            ConstructorInfo found;
            if (!g_Messages.TryGetValue(header, out found))
                return null;
            // Decoding from the body's own stream keeps the outer stream aligned on the next
            // frame, even if the message reads less than its body.
            return (Jalbevo.ProtocolData)found.Invoke(new object[] { new BinaryUnpacker(new MemoryStream(body)) });
        }
    }
}
