namespace Jalbevo
{
    /// <summary>
    /// The outcome of one send: WAIT until the message is written to the connection, then OK, or
    /// FAIL when the connection is refused or drops.
    /// </summary>
    public class NetworkResult
    {
        public enum State
        {
            OK,
            WAIT,
            FAIL
        }

        public volatile State state = State.WAIT;
    }
}
