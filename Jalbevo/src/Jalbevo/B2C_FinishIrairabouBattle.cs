/*
 * Carries the results of an irairabou battle after the shared fields of B2C_FinishBattle: three
 * flags followed by eight counters and records. Pack and Unpack move them as binary in declaration
 * order, and Append and Parse move them as text in the same order. Each of the four methods starts
 * by delegating to the base class, so the base fields always come first.
 */
namespace Jalbevo
{
    public class B2C_FinishIrairabouBattle : B2C_FinishBattle
    {
        public bool     perfect;                    // 퍼펙트에 성공했는가(종료시 이미 죽은상태가 아니고 소셜미닛에 한방도 맞지 않음)
        public bool     achieving_total;            // 이번 배틀에서 일정 횟수 처치해 업적 달성했는가
        public bool     achieving_best;             // 이번 배틀에서 최고 기록을 갱신했는가
        public int      old_record;                 // 달성 시 갱신된 레코드(이전 회차의 기록, 처음으로 기록을 달성했을 때는 0)
        public int      server_best_irairabou;         // 현재 서버 최고 기록
        public int      total_irairabou;              // 전체 처치 수
        public int      current_irairabou;           // 이번 배틀에서 처치한 수
        public int      best_irairabou;                // 역대 최고 기록
        public int      total_irairabou_perfect;      // 현재 배틀까지 퍼펙트 성공 횟수
        public int      quest_irairabou;            // 이번 회차에서 처치한 수
        public int      quest_irairabou_perfect;    // 이번 회차의 퍼펙트 성공 횟수

        /// <summary>
        /// Cached parser delegates, one per field, passed to Utility.Parse. A field added to the
        /// class needs its own entry here as well as a line in each of the four methods below.
        /// </summary>
        private static Utility.Parser< bool > 	_perfect = bool.Parse;
		private static Utility.Parser< bool > 	_achieving_total = bool.Parse;
		private static Utility.Parser< bool > 	_achieving_best = bool.Parse;
		private static Utility.Parser< int > 	_old_record = int.Parse;
		private static Utility.Parser< int > 	_server_best_irairabou = int.Parse;
		private static Utility.Parser< int > 	_total_irairabou = int.Parse;
		private static Utility.Parser< int > 	_current_irairabou = int.Parse;
		private static Utility.Parser< int > 	_best_irairabou = int.Parse;
		private static Utility.Parser< int > 	_total_irairabou_perfect = int.Parse;
		private static Utility.Parser< int > 	_quest_irairabou = int.Parse;
		private static Utility.Parser< int > 	_quest_irairabou_perfect = int.Parse;

        public B2C_FinishIrairabouBattle()
        {
        }

        /// <summary>
        /// Fills the new object straight from a binary stream. The unpacker must be positioned at
        /// this message's base fields, since Unpack reads those before the eleven fields here.
        /// </summary>
        public B2C_FinishIrairabouBattle(BinaryUnpacker unpacker)
        {
            Unpack(unpacker);
        }

        public B2C_FinishIrairabouBattle(string p)
        {
            Parse(p);
        }

        /// <summary>
        /// Overrides the base Header with a value fixed for this class alone; it does not depend on
        /// any field.
        /// </summary>
        public override uint Header
        {
            get {return 2385362;}
        }

        /// <summary>
        /// The Write overload is picked by each field's declared type, so the three bools and eight
        /// ints must stay in the same order and types as the Read calls in Unpack.
        /// </summary>
        public override void Pack(BinaryPacker packer)
        {
            base.Pack(packer);
            packer.Write(perfect);
            packer.Write(achieving_total);
            packer.Write(achieving_best);
            packer.Write(old_record);
            packer.Write(server_best_irairabou);
            packer.Write(total_irairabou);
            packer.Write(current_irairabou);
            packer.Write(best_irairabou);
            packer.Write(total_irairabou_perfect);
            packer.Write(quest_irairabou);
            packer.Write(quest_irairabou_perfect);
        }

        public override void Unpack(BinaryUnpacker unpacker)
        {
            base.Unpack(unpacker);
            perfect = unpacker.ReadBoolean();
            achieving_total = unpacker.ReadBoolean();
            achieving_best = unpacker.ReadBoolean();
            old_record = unpacker.ReadInt32();
            server_best_irairabou = unpacker.ReadInt32();
            total_irairabou = unpacker.ReadInt32();
            current_irairabou = unpacker.ReadInt32();
            best_irairabou = unpacker.ReadInt32();
            total_irairabou_perfect = unpacker.ReadInt32();
            quest_irairabou = unpacker.ReadInt32();
            quest_irairabou_perfect = unpacker.ReadInt32();
        }

        /// <summary>
        /// Produces "{", the base text, eleven values each followed by ",", then "}". For example,
        /// perfect false, achieving_total true, achieving_best false and the counts
        /// 0,300,1200,45,45,7,45,3 append "False,True,False,0,300,1200,45,45,7,45,3," before the
        /// closing brace.
        /// </summary>
        public override void Append(System.Text.StringBuilder builder)
        {
            builder.Append("{");
            base.Append(builder);
			builder.Append(perfect);
			builder.Append(",");
			builder.Append(achieving_total);
			builder.Append(",");
			builder.Append(achieving_best);
			builder.Append(",");
			builder.Append(old_record);
			builder.Append(",");
			builder.Append(server_best_irairabou);
			builder.Append(",");
			builder.Append(total_irairabou);
			builder.Append(",");
			builder.Append(current_irairabou);
			builder.Append(",");
			builder.Append(best_irairabou);
			builder.Append(",");
			builder.Append(total_irairabou_perfect);
			builder.Append(",");
			builder.Append(quest_irairabou);
			builder.Append(",");
			builder.Append(quest_irairabou_perfect);
			builder.Append(",");
            builder.Append("}");
        }

        /// <summary>
        /// Moves offset to just past the next '{' and lets the base class read its fields. It then
        /// reads each field only while the current character is neither '}' nor past the end of p.
        /// Fields the text leaves out keep their current values, which on a new instance are false
        /// and 0.
        /// </summary>
        public override void Parse(string p, ref int offset)
        {
            while (offset < p.Length && p[offset] != '{') ++offset; ++offset;
            base.Parse(p, ref offset);
			if(offset < p.Length && p[offset] != '}') perfect = Utility.Parse(p, _perfect, ref offset);
			if(offset < p.Length && p[offset] != '}') achieving_total = Utility.Parse(p, _achieving_total, ref offset);
			if(offset < p.Length && p[offset] != '}') achieving_best = Utility.Parse(p, _achieving_best, ref offset);
			if(offset < p.Length && p[offset] != '}') old_record = Utility.Parse(p, _old_record, ref offset);
			if(offset < p.Length && p[offset] != '}') server_best_irairabou = Utility.Parse(p, _server_best_irairabou, ref offset);
			if(offset < p.Length && p[offset] != '}') total_irairabou = Utility.Parse(p, _total_irairabou, ref offset);
			if(offset < p.Length && p[offset] != '}') current_irairabou = Utility.Parse(p, _current_irairabou, ref offset);
			if(offset < p.Length && p[offset] != '}') best_irairabou = Utility.Parse(p, _best_irairabou, ref offset);
			if(offset < p.Length && p[offset] != '}') total_irairabou_perfect = Utility.Parse(p, _total_irairabou_perfect, ref offset);
			if(offset < p.Length && p[offset] != '}') quest_irairabou = Utility.Parse(p, _quest_irairabou, ref offset);
			// After the last field, the closing loop skips whatever remains up to the next '}' and
			// steps past it. Extra values in the text are therefore ignored, and offset is left at
			// the text that follows this object.
			if(offset < p.Length && p[offset] != '}') quest_irairabou_perfect = Utility.Parse(p, _quest_irairabou_perfect, ref offset);
            while (offset < p.Length && p[offset] != '}') ++offset; ++offset;
        }
    }
}
