/*
 * Carries an account-tagged ticket count for one aid. It converts the count to and from binary
 * (Pack/Unpack) and brace-delimited text (Append/Parse), with the base-class fields handled first.
 */
using System.Text;
using Jalbevo.Serializer;

namespace Jalbevo
{
	[SQL("account")]
	public class DB_TICKET_DATA : DB_DATA
	{
		public long aid;
		public int ticket;

		public DB_TICKET_DATA()
		{
		}

		public DB_TICKET_DATA(BinaryUnpacker unpacker)
		{
			Unpack(unpacker);
		}

		public DB_TICKET_DATA(string p)
		{
			Parse(p);
		}

		public override void Pack(BinaryPacker packer)
		{
			base.Pack(packer);
			packer.Write(aid);
			packer.Write(ticket);
		}

		public override void Unpack(BinaryUnpacker unpacker)
		{
			base.Unpack(unpacker);
			aid = unpacker.ReadInt64();
			ticket = unpacker.ReadInt32();
		}

		public override void Append(StringBuilder builder)
		{
			builder.Append("{");
			base.Append(builder);
			builder.Append(aid);
			builder.Append(",");
			builder.Append(ticket);
			builder.Append(",");
			// Parse skips any remaining characters, this trailing comma included, up to the '}'.
			builder.Append("}");
		}

		/// <summary>
		/// Any text before the first '{' is ignored. If no '}' follows, the offset ends one past
		/// the end of the string.
		/// </summary>
		public override void Parse(string p, ref int offset)
		{
			while (offset < p.Length && p[offset] != '{') offset++;
			offset++;
			base.Parse(p, ref offset);
			if (offset < p.Length && p[offset] != '}') aid = Utility.Parse(p, long.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') ticket = Utility.Parse(p, int.Parse, ref offset);
			while (offset < p.Length && p[offset] != '}') offset++;
			offset++;
		}
	}
}
