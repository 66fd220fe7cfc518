namespace Jalbevo
{
    /// <summary>
    /// The base part of every battle result: whether the player won. It is written inside the
    /// braces of the result that derives from it.
    /// </summary>
    public class B2C_FinishBattle : ProtocolData
    {
        public bool     win;

        private static Utility.Parser< bool > 	_win = bool.Parse;

        public override void Pack(BinaryPacker packer)
        {
            base.Pack(packer);
            packer.Write(win);
        }

        public override void Unpack(BinaryUnpacker unpacker)
        {
            base.Unpack(unpacker);
            win = unpacker.ReadBoolean();
        }

        public override void Append(System.Text.StringBuilder builder)
        {
            base.Append(builder);
			builder.Append(win);
			builder.Append(",");
        }

        public override void Parse(string p, ref int offset)
        {
            base.Parse(p, ref offset);
			if(offset < p.Length && p[offset] != '}') win = Utility.Parse(p, _win, ref offset);
        }
    }
}
