/*
 * Carries the results of a tower-defense battle after the shared B2C_FinishBattle fields: two
 * flags, then six kill counts and records. Pack and Unpack give the binary form, and Append and
 * Parse give the text form. Each calls the base class first and then handles these eight fields in
 * declaration order, which all four methods must keep in step.
 */
namespace Jalbevo
{
    public class B2C_FinishTowerDefenseBattle : B2C_FinishBattle
    {
        public bool     achieving_total;            // 이번 배틀에서 일정 횟수 처치해 업적 달성했는가
        public bool     achieving_best;             // 이번 배틀에서 최고 기록을 갱신했는가
        public int      old_record;                 // 달성 시 갱신된 레코드(이전 회차의 기록, 처음으로 기록을 달성했을 때는 0)
        public int      server_best_kill;               // 현재 서버 최고 기록
        public int      total_kill;                 // 전체 처치 수
        public int      best_kill;                  // 역대 최고 기록
        public int      quest_kill;                 // 이번 회차에서 처치한 수
        public int      current_kill;               // 이번 배틀에서 처치한 수

        /// <summary>
        /// Cached parser delegates, one per field, so Parse does not build a new delegate on each
        /// call.
        /// </summary>
        private static Utility.Parser< bool > 	_achieving_total = bool.Parse;
		private static Utility.Parser< bool > 	_achieving_best = bool.Parse;
		private static Utility.Parser< int > 	_old_record = int.Parse;
		private static Utility.Parser< int > 	_server_best_kill = int.Parse;
		private static Utility.Parser< int > 	_total_kill = int.Parse;
		private static Utility.Parser< int > 	_best_kill = int.Parse;
		private static Utility.Parser< int > 	_quest_kill = int.Parse;
		private static Utility.Parser< int > 	_current_kill = int.Parse;

        public B2C_FinishTowerDefenseBattle()
        {
        }

        /// <summary>
        /// Reads the base fields and then the eight fields below from the unpacker via Unpack; the
        /// stream must hold them in Pack's order.
        /// </summary>
        public B2C_FinishTowerDefenseBattle(BinaryUnpacker unpacker)
        {
            Unpack(unpacker);
        }

        public B2C_FinishTowerDefenseBattle(string p)
        {
            Parse(p);
        }

        public override uint Header
        {
            get {return 13455899;}
        }

        /// <summary>
        /// Writes two bools and then six ints, in this order. The overload chosen for each Write
        /// follows the field's declared type, and Unpack reads the values back with ReadBoolean and
        /// ReadInt32 in the same sequence.
        /// </summary>
        public override void Pack(BinaryPacker packer)
        {
            base.Pack(packer);
            packer.Write(achieving_total);
            packer.Write(achieving_best);
            packer.Write(old_record);
            packer.Write(server_best_kill);
            packer.Write(total_kill);
            packer.Write(best_kill);
            packer.Write(quest_kill);
            packer.Write(current_kill);
        }

        public override void Unpack(BinaryUnpacker unpacker)
        {
            base.Unpack(unpacker);
            achieving_total = unpacker.ReadBoolean();
            achieving_best = unpacker.ReadBoolean();
            old_record = unpacker.ReadInt32();
            server_best_kill = unpacker.ReadInt32();
            total_kill = unpacker.ReadInt32();
            best_kill = unpacker.ReadInt32();
            quest_kill = unpacker.ReadInt32();
            current_kill = unpacker.ReadInt32();
        }

        /// <summary>
        /// For achieving_total false, achieving_best true, old_record 80, server_best_kill 400,
        /// total_kill 950, best_kill 120, quest_kill 120 and current_kill 120, the text after the
        /// base part is "False,True,80,400,950,120,120,120," followed by "}".
        /// </summary>
        public override void Append(System.Text.StringBuilder builder)
        {
            builder.Append("{");
            base.Append(builder);
			builder.Append(achieving_total);
			builder.Append(",");
			builder.Append(achieving_best);
			builder.Append(",");
			builder.Append(old_record);
			builder.Append(",");
			builder.Append(server_best_kill);
			builder.Append(",");
			builder.Append(total_kill);
			builder.Append(",");
			builder.Append(best_kill);
			builder.Append(",");
			builder.Append(quest_kill);
			builder.Append(",");
			builder.Append(current_kill);
			builder.Append(",");
            builder.Append("}");
        }

        /// <summary>
        /// Skips to just past the next '{' and lets the base class read its part. It then reads
        /// these fields one by one until it reaches a '}' or the end of p, and unread fields keep
        /// their old values. Finally the closing loop skips to the next '}' and past it.
        /// </summary>
        public override void Parse(string p, ref int offset)
        {
            while (offset < p.Length && p[offset] != '{') ++offset; ++offset;
            base.Parse(p, ref offset);
			if(offset < p.Length && p[offset] != '}') achieving_total = Utility.Parse(p, _achieving_total, ref offset);
			if(offset < p.Length && p[offset] != '}') achieving_best = Utility.Parse(p, _achieving_best, ref offset);
			if(offset < p.Length && p[offset] != '}') old_record = Utility.Parse(p, _old_record, ref offset);
			if(offset < p.Length && p[offset] != '}') server_best_kill = Utility.Parse(p, _server_best_kill, ref offset);
			if(offset < p.Length && p[offset] != '}') total_kill = Utility.Parse(p, _total_kill, ref offset);
			if(offset < p.Length && p[offset] != '}') best_kill = Utility.Parse(p, _best_kill, ref offset);
			if(offset < p.Length && p[offset] != '}') quest_kill = Utility.Parse(p, _quest_kill, ref offset);
			if(offset < p.Length && p[offset] != '}') current_kill = Utility.Parse(p, _current_kill, ref offset);
            while (offset < p.Length && p[offset] != '}') ++offset; ++offset;
        }
    }
}
