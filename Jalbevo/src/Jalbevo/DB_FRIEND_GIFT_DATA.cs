/*
 * Holds one account-tagged row of a score, friend-gift send and get counters, and a reset time,
 * keyed by aid. It converts the row to binary through Pack/Unpack and to brace-delimited comma
 * text through Append/Parse. In both formats the base class's fields come first, then this class's
 * fields in one fixed order that the reader must follow.
 */
using System;
using System.Text;
using Jalbevo.Serializer;

namespace Jalbevo
{
	[SQL("account")]
	public class DB_FRIEND_GIFT_DATA : DB_DATA
	{
		public long aid;
		public int score;
		public int friend_gift_send;
		public int friend_gift_get;
		public DateTime friend_gift_reset;

		public DB_FRIEND_GIFT_DATA()
		{
		}

		public DB_FRIEND_GIFT_DATA(BinaryUnpacker unpacker)
		{
			Unpack(unpacker);
		}

		public DB_FRIEND_GIFT_DATA(string p)
		{
			Parse(p);
		}

		/// <summary>
		/// The write order must match Unpack exactly, so a new field has to go at the same position
		/// in both methods.
		/// </summary>
		public override void Pack(BinaryPacker packer)
		{
			base.Pack(packer);
			packer.Write(aid);
			packer.Write(score);
			packer.Write(friend_gift_send);
			packer.Write(friend_gift_get);
			packer.Write(friend_gift_reset);
		}

		public override void Unpack(BinaryUnpacker unpacker)
		{
			base.Unpack(unpacker);
			aid = unpacker.ReadInt64();
			score = unpacker.ReadInt32();
			friend_gift_send = unpacker.ReadInt32();
			friend_gift_get = unpacker.ReadInt32();
			friend_gift_reset = unpacker.ReadDateTime();
		}

		/// <summary>
		/// Each field is followed by a comma, so the text ends with ",}", and Parse skips that
		/// trailing comma.
		/// </summary>
		public override void Append(StringBuilder builder)
		{
			builder.Append("{");
			base.Append(builder);
			builder.Append(aid);
			builder.Append(",");
			builder.Append(score);
			builder.Append(",");
			builder.Append(friend_gift_send);
			builder.Append(",");
			builder.Append(friend_gift_get);
			builder.Append(",");
			builder.Append(friend_gift_reset);
			builder.Append(",");
			builder.Append("}");
		}

		/// <summary>
		/// Skips to the first '{' and lets the base read its part. It then reads each field only
		/// while the next character isn't '}', so text that ends early leaves the later fields at
		/// their current values. The last loop and increment step past the closing brace, leaving
		/// offset just after this record.
		/// </summary>
		public override void Parse(string p, ref int offset)
		{
			while (offset < p.Length && p[offset] != '{') offset++;
			offset++;
			base.Parse(p, ref offset);
			if (offset < p.Length && p[offset] != '}') aid = Utility.Parse(p, long.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') score = Utility.Parse(p, int.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') friend_gift_send = Utility.Parse(p, int.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') friend_gift_get = Utility.Parse(p, int.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') friend_gift_reset = Utility.Parse(p, DateTime.Parse, ref offset);
			while (offset < p.Length && p[offset] != '}') offset++;
			offset++;
		}
	}
}
