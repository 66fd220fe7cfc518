/*
 * Carries the extra results of a coin-collecting battle on top of the fields that B2C_FinishBattle
 * already handles, in two forms: a binary one written by Pack and read back by Unpack, and a
 * brace-delimited text one written by Append and read back by Parse. Each of these methods handles
 * the base fields first and then the four fields below in one fixed order. The four methods must
 * therefore change together, or each side will read the other's values into the wrong fields.
 */
namespace Jalbevo
{
    public class B2C_FinishCollectCoinBattle : B2C_FinishBattle
    {
        public bool     achieving_best;         // 이번 배틀에서 최고 기록을 갱신했는가
        public int      old_record;             // 달성 시 갱신된 레코드(이전 회차의 기록, 처음으로 기록을 달성했을 때는 0)
        public int      server_best_coin;       // 현재 서버 최고 기록
        public int      best_coin;              // 역대 최고 기록

        /// <summary>
        /// One cached parser delegate per field, built once for the type instead of on every Parse
        /// call; each is handed to Utility.Parse to turn that field's text back into a value.
        /// </summary>
        private static Utility.Parser< bool > 	_achieving_best = bool.Parse;
		private static Utility.Parser< int > 	_old_record = int.Parse;
		private static Utility.Parser< int > 	_server_best_coin = int.Parse;
		private static Utility.Parser< int > 	_best_coin = int.Parse;

        public B2C_FinishCollectCoinBattle()
        {
        }

        public B2C_FinishCollectCoinBattle(BinaryUnpacker unpacker)
        {
            Unpack(unpacker);
        }

        public B2C_FinishCollectCoinBattle(string p)
        {
            Parse(p);
        }

        public override uint Header
        {
            get {return 14336965;}
        }

        public override void Pack(BinaryPacker packer)
        {
            base.Pack(packer);
            packer.Write(achieving_best);
            packer.Write(old_record);
            packer.Write(server_best_coin);
            packer.Write(best_coin);
        }

        public override void Unpack(BinaryUnpacker unpacker)
        {
            base.Unpack(unpacker);
            achieving_best = unpacker.ReadBoolean();
            old_record = unpacker.ReadInt32();
            server_best_coin = unpacker.ReadInt32();
            best_coin = unpacker.ReadInt32();
        }

        /// <summary>
        /// Example: achieving_best true, old_record 120, server_best_coin 500 and best_coin 150
        /// give "{", the base text, then "True,120,500,150," and "}", so a comma also follows the
        /// last value.
        /// </summary>
        public override void Append(System.Text.StringBuilder builder)
        {
            builder.Append("{");
            base.Append(builder);
			builder.Append(achieving_best);
			builder.Append(",");
			builder.Append(old_record);
			builder.Append(",");
			builder.Append(server_best_coin);
			builder.Append(",");
			builder.Append(best_coin);
			builder.Append(",");
            builder.Append("}");
        }

        /// <summary>
        /// Moves offset just past the next '{', or to one past the end of p if there is none, then
        /// lets the base class read its part before the four guarded reads below.
        /// </summary>
        public override void Parse(string p, ref int offset)
        {
            while (offset < p.Length && p[offset] != '{') ++offset; ++offset;
            base.Parse(p, ref offset);
			if(offset < p.Length && p[offset] != '}') achieving_best = Utility.Parse(p, _achieving_best, ref offset);
			if(offset < p.Length && p[offset] != '}') old_record = Utility.Parse(p, _old_record, ref offset);
			if(offset < p.Length && p[offset] != '}') server_best_coin = Utility.Parse(p, _server_best_coin, ref offset);
			// The closing loop then skips anything left before the next '}' and steps past it, so
			// extra values are ignored and offset ends just after this object's text.
			if(offset < p.Length && p[offset] != '}') best_coin = Utility.Parse(p, _best_coin, ref offset);
            while (offset < p.Length && p[offset] != '}') ++offset; ++offset;
        }
    }
}
