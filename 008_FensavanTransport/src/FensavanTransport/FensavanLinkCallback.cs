namespace FensavanTransport
{
    /// <summary>
    /// What a plug-in hands to the callback of an attached link: the transport link that holds the
    /// connection.
    /// </summary>
    public interface FensavanConnection
    {
    }

    /// <summary>
    /// Called by a plug-in on each update of an attached link, from the plug-in's thread.
    /// </summary>
    public interface FensavanLinkCallback
    {
        void callback(FensavanConnection lnk);
    }
}
