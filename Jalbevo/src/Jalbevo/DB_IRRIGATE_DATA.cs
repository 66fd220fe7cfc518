/*
 * Stores an account-tagged score and login time keyed by aid. It moves them to binary with
 * Pack/Unpack and to brace-delimited comma text with Append/Parse, writing and reading the
 * base-class fields before aid, score and login_time in both.
 */
using System;
using System.Text;
using Jalbevo.Serializer;

namespace Jalbevo
{
	[SQL("account")]
	public class DB_IRRIGATE_DATA : DB_DATA
	{
		public long aid;
		public int score;
		public DateTime login_time;

		public DB_IRRIGATE_DATA()
		{
		}

		public DB_IRRIGATE_DATA(BinaryUnpacker unpacker)
		{
			Unpack(unpacker);
		}

		public DB_IRRIGATE_DATA(string p)
		{
			Parse(p);
		}

		/// <summary>
		/// The order here must mirror Unpack: base fields, then aid, score and login_time.
		/// </summary>
		public override void Pack(BinaryPacker packer)
		{
			base.Pack(packer);
			packer.Write(aid);
			packer.Write(score);
			packer.Write(login_time);
		}

		public override void Unpack(BinaryUnpacker unpacker)
		{
			base.Unpack(unpacker);
			aid = unpacker.ReadInt64();
			score = unpacker.ReadInt32();
			login_time = unpacker.ReadDateTime();
		}

		public override void Append(StringBuilder builder)
		{
			builder.Append("{");
			base.Append(builder);
			builder.Append(aid);
			builder.Append(",");
			builder.Append(score);
			builder.Append(",");
			builder.Append(login_time);
			builder.Append(",");
			builder.Append("}");
		}

		/// <summary>
		/// Fields after the base's part are read one by one until '}' appears, so missing trailing
		/// fields keep their existing values. The closing brace is then skipped, so the returned
		/// offset points at whatever follows this record.
		/// </summary>
		public override void Parse(string p, ref int offset)
		{
			while (offset < p.Length && p[offset] != '{') offset++;
			offset++;
			base.Parse(p, ref offset);
			if (offset < p.Length && p[offset] != '}') aid = Utility.Parse(p, long.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') score = Utility.Parse(p, int.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') login_time = Utility.Parse(p, DateTime.Parse, ref offset);
			while (offset < p.Length && p[offset] != '}') offset++;
			offset++;
		}
	}
}
