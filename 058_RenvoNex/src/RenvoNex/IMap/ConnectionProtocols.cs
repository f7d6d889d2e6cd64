/*
 * How an IMAP connection is secured: not at all, SSL from the start, or a STARTTLS upgrade.
 */
namespace RenvoNex.IMap
{
    public enum ConnectionProtocols
    {
        None = 0,
        Ssl,
        StartTls
    }
}
