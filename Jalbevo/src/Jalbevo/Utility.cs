/*
 * Provides the scanning helpers behind every Parse method. A cursor, offset, moves along p, and
 * each helper consumes one value plus its trailing comma; lists nest the same scheme inside
 * braces.
 */
using System.Collections.Generic;
using System.Text;

namespace Jalbevo
{
    /// <summary>
    /// Reads the text form: each value ends at ',' (which is consumed) or at '}' (which is left
    /// for the message to close).
    /// </summary>
    public static class Utility
    {
        public delegate T Parser<T>(string p);

        public static T Parse<T>(string p, Parser<T> parser, ref int offset)
        {
            return parser(Parse(p, ref offset));
        }

        public static string Parse(string p, ref int offset)
        {
            // For p = "7,x}" and offset 0, the value is "7" and offset ends at 2. A second call
            // returns "x" and stops on '}' at 3.
            int start = offset;
            while (offset < p.Length && p[offset] != ',' && p[offset] != '}') ++offset;
            string value = p.Substring(start, offset - start);
            if (offset < p.Length && p[offset] == ',') ++offset;
            return value;
        }

        public static T Parse<T>(string p, ref int offset) where T : ProtocolData, new()
        {
            T protocol = new T();
            protocol.Parse(p, ref offset);
            // Consumes the comma after a nested message, as the string Parse does after a value.
            if (offset < p.Length && p[offset] == ',') ++offset;
            return protocol;
        }

        /// <summary>
        /// A list is "{" then each element followed by ",", then "}".
        /// </summary>
        public static List<T> ParseProtocols<T>(string p, ref int offset) where T : ProtocolData, new()
        {
            List<T> protocols = new List<T>();
            while (offset < p.Length && p[offset] != '{') ++offset; ++offset;
            while (offset < p.Length && p[offset] != '}')
                protocols.Add(Parse<T>(p, ref offset));
            // Steps past the list's '}'; for "{}" the loop adds nothing and an empty list comes
            // back.
            ++offset;
            if (offset < p.Length && p[offset] == ',') ++offset;
            return protocols;
        }

        public static void AppendProtocols<T>(StringBuilder builder, T[] protocols) where T : ProtocolData
        {
            builder.Append("{");
            // Each element gets a trailing comma, the form ParseProtocols reads.
            foreach (T protocol in protocols)
            {
                protocol.Append(builder);
                builder.Append(",");
            }
            builder.Append("}");
        }
    }
}
