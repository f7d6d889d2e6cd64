#if !UNCOMPRESSEDFIELDS
#pragma warning disable CS0675
#pragma warning disable CS0679
#endif
internal class AttachmentEventArgs : MailEventArgs
{
    private string[] attachments;
    public AttachmentEventArgs(string message, RenvoNex.MailAddress address, string[] attachments)
        : base(message, address)
    {
        this.attachments = attachments;
    }
    public string[] Attachments
    {
        get
        {
            return attachments;
        }
    }
}
