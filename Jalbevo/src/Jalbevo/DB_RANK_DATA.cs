/*
 * Holds one ranking row and carries it in two forms: binary through Pack and Unpack, and text
 * through Append and Parse. All four walk the fields in the same order after the base DB_DATA
 * part, so a new field must go in at the same place in each. Ranking replies carry arrays of these
 * rows.
 */
using System.Text;

namespace Jalbevo
{
	/// <summary>
	/// One row of a ranking: a player (or, on the country ranking, a country) with its ranks and
	/// scores.
	/// </summary>
	public class DB_RANK_DATA : DB_DATA
	{
		public long aid;
		public string name = string.Empty;
		public string country = string.Empty;
		public int rank;
		public int this_rank;
		public int last_rank;
		public int this_score;
		public int last_score;
		public int best_irairabou;
		public int best_collect_coin;
		public int best_tower_defense;

		public DB_RANK_DATA()
		{
		}

		public DB_RANK_DATA(BinaryUnpacker unpacker)
		{
			Unpack(unpacker);
		}

		public DB_RANK_DATA(string p)
		{
			Parse(p);
		}

		public override void Pack(BinaryPacker packer)
		{
			base.Pack(packer);
			// Unpack reads aid with ReadInt64, the strings with ReadString and the rest with
			// ReadInt32, so each Write here must produce the matching type.
			packer.Write(aid);
			packer.Write(name);
			packer.Write(country);
			packer.Write(rank);
			packer.Write(this_rank);
			packer.Write(last_rank);
			packer.Write(this_score);
			packer.Write(last_score);
			packer.Write(best_irairabou);
			packer.Write(best_collect_coin);
			packer.Write(best_tower_defense);
		}

		public override void Unpack(BinaryUnpacker unpacker)
		{
			base.Unpack(unpacker);
			aid = unpacker.ReadInt64();
			name = unpacker.ReadString();
			country = unpacker.ReadString();
			rank = unpacker.ReadInt32();
			this_rank = unpacker.ReadInt32();
			last_rank = unpacker.ReadInt32();
			this_score = unpacker.ReadInt32();
			last_score = unpacker.ReadInt32();
			best_irairabou = unpacker.ReadInt32();
			best_collect_coin = unpacker.ReadInt32();
			best_tower_defense = unpacker.ReadInt32();
		}

		public override void Append(StringBuilder builder)
		{
			builder.Append("{");
			base.Append(builder);
			builder.Append(aid);
			builder.Append(",");
			// name and country are appended raw; a comma or '}' inside either would end the value
			// early when parsed.
			builder.Append(name);
			builder.Append(",");
			builder.Append(country);
			builder.Append(",");
			builder.Append(rank);
			builder.Append(",");
			builder.Append(this_rank);
			builder.Append(",");
			builder.Append(last_rank);
			builder.Append(",");
			builder.Append(this_score);
			builder.Append(",");
			builder.Append(last_score);
			builder.Append(",");
			builder.Append(best_irairabou);
			builder.Append(",");
			builder.Append(best_collect_coin);
			builder.Append(",");
			builder.Append(best_tower_defense);
			// Every field, the last included, is followed by a comma, so the text closes as ",}".
			builder.Append(",");
			builder.Append("}");
		}

		public override void Parse(string p, ref int offset)
		{
			while (offset < p.Length && p[offset] != '{') offset++;
			// Steps past the '{' found by the loop above.
			offset++;
			base.Parse(p, ref offset);
			// Each field is read only before '}' is reached. For a base part followed by
			// "7,abc,JP,}", aid is 7, name is "abc", country is "JP", and rank onward stay 0.
			if (offset < p.Length && p[offset] != '}') aid = Utility.Parse(p, long.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') name = Utility.Parse(p, ref offset);
			if (offset < p.Length && p[offset] != '}') country = Utility.Parse(p, ref offset);
			if (offset < p.Length && p[offset] != '}') rank = Utility.Parse(p, int.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') this_rank = Utility.Parse(p, int.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') last_rank = Utility.Parse(p, int.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') this_score = Utility.Parse(p, int.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') last_score = Utility.Parse(p, int.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') best_irairabou = Utility.Parse(p, int.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') best_collect_coin = Utility.Parse(p, int.Parse, ref offset);
			if (offset < p.Length && p[offset] != '}') best_tower_defense = Utility.Parse(p, int.Parse, ref offset);
			while (offset < p.Length && p[offset] != '}') offset++;
			// Steps past the closing '}' so that a containing list parse resumes after this row.
			offset++;
		}
	}
}
