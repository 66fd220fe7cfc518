/*
 * Holds a row of the game_fb_friend table that pairs an aid with an fb_uid string, and converts it
 * to and from a binary form and a brace-wrapped text form. Both formats write the base fields
 * first, then aid, then fb_uid.
 */
using System.Text;

namespace Jalbevo {
	[SQL("game_fb_friend")]
	public class DB_FB_FRIEND_DATA : DB_DATA {
		public long    aid;
		public string  fb_uid  = string.Empty;

		
		public DB_FB_FRIEND_DATA() {
		}
		
		public DB_FB_FRIEND_DATA(BinaryUnpacker unpacker) {
			this.Unpack(unpacker);
		}

		public DB_FB_FRIEND_DATA(string p) {
			this.Parse(p);
		}
		
		/// <summary>
		/// The field order here must match Unpack.
		/// </summary>
		public override void Pack(BinaryPacker packer) {
			base.Pack(packer);
			packer.Write(aid);
			packer.Write(fb_uid);
		}
		
		public override void Unpack(BinaryUnpacker unpacker) {
			base.Unpack(unpacker);
			aid = unpacker.ReadInt64();
			fb_uid = unpacker.ReadString();
		}
		
		public override void Append(StringBuilder builder) {
			builder.Append("{");
			base.Append(builder);
			builder.Append(aid);
			builder.Append(",");
			builder.Append(fb_uid);
			builder.Append(",");
			builder.Append("}");
		}
		
		/// <summary>
		/// Each field is read only while the closing brace has not been reached, so a shorter
		/// record leaves later fields at their current values.
		/// </summary>
		public override void Parse(string p, ref int offset) {
			while( offset < p.Length && p[offset] != '{' ) {
				offset++;
			}
			offset++; // skip '{'
			base.Parse(p, ref offset);
			if( offset < p.Length && p[offset] != '}' ) {
				this.aid = Utility.Parse<long>(p, long.Parse, ref offset);
			}
			if( offset < p.Length && p[offset] != '}' ) {
				this.fb_uid = Utility.Parse(p, ref offset);
			}
			// Skips any extra fields, so offset ends just past this record's closing brace.
			while( offset < p.Length && p[offset] != '}' ) {
				offset++;
			}
			offset++; // skip '}'
		}
	}
}
