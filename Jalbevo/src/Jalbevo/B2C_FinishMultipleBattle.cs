/*
 * Carries the results of a multiplayer battle after the shared B2C_FinishBattle fields:
 * quest_score, then fourteen running totals, then fourteen counters for the current round that
 * pair up with the totals name for name. All 29 values are ints. They travel in that order both as
 * binary (Pack, Unpack) and as text (Append, Parse), and the base fields are always handled first
 * by a call into the base class. Position is the only thing that ties a value to its field, so the
 * declarations, the parser delegates and all four methods must change in step.
 */
namespace Jalbevo
{
    public class B2C_FinishMultipleBattle : B2C_FinishBattle
    {
        /// <summary>
        /// The only field handled before the two counter blocks; it has no total_ or quest_ twin.
        /// </summary>
        public int      quest_score;
        /// <summary>
        /// The total_ block runs from here to total_stoned, and its order matches the quest_ block
        /// below one for one.
        /// </summary>
        public int      total_as_player;        // 일반 유저 플레이 횟수(포인트가 나오는 것은 발생마다 around_items로 전송)
        public int      total_as_boss;         // 보스로 플레이 한 횟수
        public int      total_win_battle;       // 배틀에서 승리한 횟수
        public int      total_finish_battle;    // 배틀을 끝까지 치룬 횟수(단, 짱이 되었을 때의 카운팅은 포함하지 않는다.)
        public int      total_advertise;        // 동영상 광고 본 횟수
        public int      total_take_fire;        // Fire 구멍에 들어간 횟수
        public int      total_take_water;       // Water 구멍에 들어간 횟수
        public int      total_take_leaf;        // Leaf 구멍에 들어간 횟수
        public int      total_reviving;         // 부활꾼이 구멍에 처넣은 횟수
        public int      total_revived;          // 부활꾼에 의해 부활한 횟수
        public int      total_kill_monster;      // 일반 유저일 때 몬스터에게 처형된 횟수
        public int      total_kill_boss;         // 보스일 때 처형된 횟수
        public int      total_stoning;          // 돌가루를 쓴 횟수
        public int      total_stoned;           // 돌가루에 맞은 횟수
        /// <summary>
        /// Same fourteen kinds as the total_ block, in the same order, so total_X and quest_X
        /// always sit fourteen places apart in both serialized forms.
        /// </summary>
        public int      quest_as_player;        // 이번 회차의 일반 유저 플레이 횟수
        public int      quest_as_boss;          // 이번 회차의 보스로 플레이 한 횟수
        public int      quest_win_battle;       // 이번 회차의 배틀에서 승리한 횟수
        public int      quest_finish_battle;    // 이번 회차의 배틀을 끝까지 치룬(순위 결정까지) 횟수
        public int      quest_advertise;        // 이번 회차의 동영상 광고 본 횟수
        public int      quest_take_fire;        // 이번 회차의 Fire 구멍에 들어간 횟수
        public int      quest_take_water;       // 이번 회차의 Water 구멍에 들어간 횟수
        public int      quest_take_leaf;        // 이번 회차의 Leaf 구멍에 들어간 횟수
        public int      quest_reviving;         // 이번 회차의 부활꾼이 구멍에 처넣은 횟수
        public int      quest_revived;          // 이번 회차의 부활꾼에 의해 부활한 횟수
        public int      quest_kill_monster;      // 이번 회차의 일반 유저일 때 몬스터에게 처형된 횟수
        public int      quest_kill_boss;         // 이번 회차의 보스일 때 처형된 횟수
        public int      quest_stoning;          // 이번 회차의 돌가루를 쓴 횟수
        public int      quest_stoned;           // 이번 회차의 돌가루에 맞은 횟수
        
        /// <summary>
        /// Parser delegates cached once for the type, one per field and in field order, for
        /// Utility.Parse to turn each text value into an int.
        /// </summary>
        private static Utility.Parser< int > 	_quest_score = int.Parse;
		private static Utility.Parser< int > 	_total_as_player = int.Parse;
		private static Utility.Parser< int > 	_total_as_boss = int.Parse;
		private static Utility.Parser< int > 	_total_win_battle = int.Parse;
		private static Utility.Parser< int > 	_total_finish_battle = int.Parse;
		private static Utility.Parser< int > 	_total_advertise = int.Parse;
		private static Utility.Parser< int > 	_total_take_fire = int.Parse;
		private static Utility.Parser< int > 	_total_take_water = int.Parse;
		private static Utility.Parser< int > 	_total_take_leaf = int.Parse;
		private static Utility.Parser< int > 	_total_reviving = int.Parse;
		private static Utility.Parser< int > 	_total_revived = int.Parse;
		private static Utility.Parser< int > 	_total_kill_monster = int.Parse;
		private static Utility.Parser< int > 	_total_kill_boss = int.Parse;
		private static Utility.Parser< int > 	_total_stoning = int.Parse;
		private static Utility.Parser< int > 	_total_stoned = int.Parse;
		private static Utility.Parser< int > 	_quest_as_player = int.Parse;
		private static Utility.Parser< int > 	_quest_as_boss = int.Parse;
		private static Utility.Parser< int > 	_quest_win_battle = int.Parse;
		private static Utility.Parser< int > 	_quest_finish_battle = int.Parse;
		private static Utility.Parser< int > 	_quest_advertise = int.Parse;
		private static Utility.Parser< int > 	_quest_take_fire = int.Parse;
		private static Utility.Parser< int > 	_quest_take_water = int.Parse;
		private static Utility.Parser< int > 	_quest_take_leaf = int.Parse;
		private static Utility.Parser< int > 	_quest_reviving = int.Parse;
		private static Utility.Parser< int > 	_quest_revived = int.Parse;
		private static Utility.Parser< int > 	_quest_kill_monster = int.Parse;
		private static Utility.Parser< int > 	_quest_kill_boss = int.Parse;
		private static Utility.Parser< int > 	_quest_stoning = int.Parse;
		private static Utility.Parser< int > 	_quest_stoned = int.Parse;
        
        /// <summary>
        /// Leaves all 29 ints here at 0, for a caller to fill before Pack or Append.
        /// </summary>
        public B2C_FinishMultipleBattle()
        {
        }

        /// <summary>
        /// Builds the object from a binary stream by running Unpack, which first lets
        /// B2C_FinishBattle read its own fields and then reads the 29 ints here.
        /// </summary>
        public B2C_FinishMultipleBattle(BinaryUnpacker unpacker)
        {
            Unpack(unpacker);
        }

        /// <summary>
        /// Builds the object from its text form through Parse.
        /// </summary>
        public B2C_FinishMultipleBattle(string p)
        {
            Parse(p);
        }

        /// <summary>
        /// Constant for this class, independent of the field values.
        /// </summary>
        public override uint Header
        {
            get {return 10799834;}
        }

        /// <summary>
        /// Writes the base fields, then quest_score, the totals and the round counters as 29 ints.
        /// Changing any field's type would change which Write overload runs, and with it the layout
        /// that Unpack expects.
        /// </summary>
        public override void Pack(BinaryPacker packer)
        {
            base.Pack(packer);
            packer.Write(quest_score);
            packer.Write(total_as_player);
            packer.Write(total_as_boss);
            packer.Write(total_win_battle);
            packer.Write(total_finish_battle);
            packer.Write(total_advertise);
            packer.Write(total_take_fire);
            packer.Write(total_take_water);
            packer.Write(total_take_leaf);
            packer.Write(total_reviving);
            packer.Write(total_revived);
            packer.Write(total_kill_monster);
            packer.Write(total_kill_boss);
            packer.Write(total_stoning);
            packer.Write(total_stoned);
            // Round counters start here, right after total_stoned, with no marker between the
            // blocks.
            packer.Write(quest_as_player);
            packer.Write(quest_as_boss);
            packer.Write(quest_win_battle);
            packer.Write(quest_finish_battle);
            packer.Write(quest_advertise);
            packer.Write(quest_take_fire);
            packer.Write(quest_take_water);
            packer.Write(quest_take_leaf);
            packer.Write(quest_reviving);
            packer.Write(quest_revived);
            packer.Write(quest_kill_monster);
            packer.Write(quest_kill_boss);
            packer.Write(quest_stoning);
            packer.Write(quest_stoned);
        }

        /// <summary>
        /// Reads exactly what Pack writes, in the same order. One missing or extra read shifts
        /// every later value into the wrong field; for example, total_as_boss would then receive
        /// the total_win_battle count.
        /// </summary>
        public override void Unpack(BinaryUnpacker unpacker)
        {
            base.Unpack(unpacker);
            quest_score = unpacker.ReadInt32();
            total_as_player = unpacker.ReadInt32();
            total_as_boss = unpacker.ReadInt32();
            total_win_battle = unpacker.ReadInt32();
            total_finish_battle = unpacker.ReadInt32();
            total_advertise = unpacker.ReadInt32();
            total_take_fire = unpacker.ReadInt32();
            total_take_water = unpacker.ReadInt32();
            total_take_leaf = unpacker.ReadInt32();
            total_reviving = unpacker.ReadInt32();
            total_revived = unpacker.ReadInt32();
            total_kill_monster = unpacker.ReadInt32();
            total_kill_boss = unpacker.ReadInt32();
            total_stoning = unpacker.ReadInt32();
            total_stoned = unpacker.ReadInt32();
            // From here on the values belong to the current round, in the same order as the totals
            // above.
            quest_as_player = unpacker.ReadInt32();
            quest_as_boss = unpacker.ReadInt32();
            quest_win_battle = unpacker.ReadInt32();
            quest_finish_battle = unpacker.ReadInt32();
            quest_advertise = unpacker.ReadInt32();
            quest_take_fire = unpacker.ReadInt32();
            quest_take_water = unpacker.ReadInt32();
            quest_take_leaf = unpacker.ReadInt32();
            quest_reviving = unpacker.ReadInt32();
            quest_revived = unpacker.ReadInt32();
            quest_kill_monster = unpacker.ReadInt32();
            quest_kill_boss = unpacker.ReadInt32();
            quest_stoning = unpacker.ReadInt32();
            quest_stoned = unpacker.ReadInt32();
        }

        /// <summary>
        /// The text form is "{", the base text, each of the 29 values followed by a comma, then
        /// "}". With quest_score 250, total_as_player 40 and every other counter 0, the body reads
        /// "250,40,0,...,0,", and the comma after the last value comes right before "}".
        /// </summary>
        public override void Append(System.Text.StringBuilder builder)
        {
            builder.Append("{");
            base.Append(builder);
			builder.Append(quest_score);
			builder.Append(",");
			builder.Append(total_as_player);
			builder.Append(",");
			builder.Append(total_as_boss);
			builder.Append(",");
			builder.Append(total_win_battle);
			builder.Append(",");
			builder.Append(total_finish_battle);
			builder.Append(",");
			builder.Append(total_advertise);
			builder.Append(",");
			builder.Append(total_take_fire);
			builder.Append(",");
			builder.Append(total_take_water);
			builder.Append(",");
			builder.Append(total_take_leaf);
			builder.Append(",");
			builder.Append(total_reviving);
			builder.Append(",");
			builder.Append(total_revived);
			builder.Append(",");
			builder.Append(total_kill_monster);
			builder.Append(",");
			builder.Append(total_kill_boss);
			builder.Append(",");
			builder.Append(total_stoning);
			builder.Append(",");
			builder.Append(total_stoned);
			builder.Append(",");
			// The quest_ values follow the totals with no marker between the two blocks, so only
			// position tells them apart.
			builder.Append(quest_as_player);
			builder.Append(",");
			builder.Append(quest_as_boss);
			builder.Append(",");
			builder.Append(quest_win_battle);
			builder.Append(",");
			builder.Append(quest_finish_battle);
			builder.Append(",");
			builder.Append(quest_advertise);
			builder.Append(",");
			builder.Append(quest_take_fire);
			builder.Append(",");
			builder.Append(quest_take_water);
			builder.Append(",");
			builder.Append(quest_take_leaf);
			builder.Append(",");
			builder.Append(quest_reviving);
			builder.Append(",");
			builder.Append(quest_revived);
			builder.Append(",");
			builder.Append(quest_kill_monster);
			builder.Append(",");
			builder.Append(quest_kill_boss);
			builder.Append(",");
			builder.Append(quest_stoning);
			builder.Append(",");
			builder.Append(quest_stoned);
			builder.Append(",");
            builder.Append("}");
        }

        /// <summary>
        /// Moves offset just past the next '{', or to one past the end of p if there is none, and
        /// lets the base class read its fields from there.
        /// </summary>
        public override void Parse(string p, ref int offset)
        {
            while (offset < p.Length && p[offset] != '{') ++offset; ++offset;
            base.Parse(p, ref offset);
			// Each guard stops reading as soon as the current character is '}' or the text is used
			// up. Every field after that point keeps the value it had before Parse ran, so a text
			// that carries only the first few values still fills those and leaves the rest
			// untouched.
			if(offset < p.Length && p[offset] != '}') quest_score = Utility.Parse(p,  _quest_score, ref offset);
			if(offset < p.Length && p[offset] != '}') total_as_player = Utility.Parse(p,  _total_as_player, ref offset);
			if(offset < p.Length && p[offset] != '}') total_as_boss = Utility.Parse(p,  _total_as_boss, ref offset);
			if(offset < p.Length && p[offset] != '}') total_win_battle = Utility.Parse(p,  _total_win_battle, ref offset);
			if(offset < p.Length && p[offset] != '}') total_finish_battle = Utility.Parse(p,  _total_finish_battle, ref offset);
			if(offset < p.Length && p[offset] != '}') total_advertise = Utility.Parse(p,  _total_advertise, ref offset);
			if(offset < p.Length && p[offset] != '}') total_take_fire = Utility.Parse(p,  _total_take_fire, ref offset);
			if(offset < p.Length && p[offset] != '}') total_take_water = Utility.Parse(p,  _total_take_water, ref offset);
			if(offset < p.Length && p[offset] != '}') total_take_leaf = Utility.Parse(p,  _total_take_leaf, ref offset);
			if(offset < p.Length && p[offset] != '}') total_reviving = Utility.Parse(p,  _total_reviving, ref offset);
			if(offset < p.Length && p[offset] != '}') total_revived = Utility.Parse(p,  _total_revived, ref offset);
			if(offset < p.Length && p[offset] != '}') total_kill_monster = Utility.Parse(p,  _total_kill_monster, ref offset);
			if(offset < p.Length && p[offset] != '}') total_kill_boss = Utility.Parse(p,  _total_kill_boss, ref offset);
			if(offset < p.Length && p[offset] != '}') total_stoning = Utility.Parse(p,  _total_stoning, ref offset);
			if(offset < p.Length && p[offset] != '}') total_stoned = Utility.Parse(p,  _total_stoned, ref offset);
			// Round counters start here. The guard is the same, so a text that stops after the
			// totals leaves all fourteen quest_ fields unchanged.
			if(offset < p.Length && p[offset] != '}') quest_as_player = Utility.Parse(p,  _quest_as_player, ref offset);
			if(offset < p.Length && p[offset] != '}') quest_as_boss = Utility.Parse(p,  _quest_as_boss, ref offset);
			if(offset < p.Length && p[offset] != '}') quest_win_battle = Utility.Parse(p,  _quest_win_battle, ref offset);
			if(offset < p.Length && p[offset] != '}') quest_finish_battle = Utility.Parse(p,  _quest_finish_battle, ref offset);
			if(offset < p.Length && p[offset] != '}') quest_advertise = Utility.Parse(p,  _quest_advertise, ref offset);
			if(offset < p.Length && p[offset] != '}') quest_take_fire = Utility.Parse(p,  _quest_take_fire, ref offset);
			if(offset < p.Length && p[offset] != '}') quest_take_water = Utility.Parse(p,  _quest_take_water, ref offset);
			if(offset < p.Length && p[offset] != '}') quest_take_leaf = Utility.Parse(p,  _quest_take_leaf, ref offset);
			if(offset < p.Length && p[offset] != '}') quest_reviving = Utility.Parse(p,  _quest_reviving, ref offset);
			if(offset < p.Length && p[offset] != '}') quest_revived = Utility.Parse(p,  _quest_revived, ref offset);
			if(offset < p.Length && p[offset] != '}') quest_kill_monster = Utility.Parse(p,  _quest_kill_monster, ref offset);
			if(offset < p.Length && p[offset] != '}') quest_kill_boss = Utility.Parse(p,  _quest_kill_boss, ref offset);
			if(offset < p.Length && p[offset] != '}') quest_stoning = Utility.Parse(p,  _quest_stoning, ref offset);
			// Anything left before the next '}' is then skipped, followed by the '}' itself, so
			// offset ends just after this object's text.
			if(offset < p.Length && p[offset] != '}') quest_stoned = Utility.Parse(p,  _quest_stoned, ref offset);
            while (offset < p.Length && p[offset] != '}') ++offset; ++offset;
        }
    }
}
