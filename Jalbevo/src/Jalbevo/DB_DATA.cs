namespace Jalbevo
{
    /// <summary>
    /// Base of the records that mirror a database row.
    /// </summary>
    public class DB_DATA : ProtocolData
    {
    }
}
