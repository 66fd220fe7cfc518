using System;

namespace Jalbevo.Serializer
{
    /// <summary>
    /// Names the table a record is stored in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SQLAttribute : Attribute
    {
        public string Table { get; private set; }

        public SQLAttribute(string table)
        {
            Table = table;
        }
    }
}
