namespace Jalbevo
{
    /// <summary>
    /// The strings table: one text per language for each id.
    /// </summary>
    public class _STRING_ : XmlData<uint, _STRING_>
    {
        public string[] text;
    }
}
