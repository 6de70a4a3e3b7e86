namespace Jalnorio.ServiceMessages
{
    /// <summary>
    /// The "internetConnection" message: whether the phone has full internet access.
    /// </summary>
    public class ConnectionStateMessage
    {
        public bool HasInternetConnection { get; set; }
    }
}
