#if !UNCOMPRESSEDFIELDS
#pragma warning disable CS0675
#pragma warning disable CS0679
#endif
internal class MailEventArgs : MessageEventArgs
{
    private RenvoNex.MailAddress address;
    public MailEventArgs(string message, RenvoNex.MailAddress address)
        : base(message)
    {
        this.address = address;
    }
    public string Host
    {
        get
        {
            return address.Host;
        }
    }
    public RenvoNex.MailAddress Address
    {
        get
        {
            return address;
        }
    }
}
