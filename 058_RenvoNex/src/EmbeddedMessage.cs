using System.Xml.Serialization;

// Exchange web-service proxy data class (MessageType: an e-mail item), missing from the library's generated proxy; named
// EmbeddedMessage by its callers (ItemAttachmentType's item, Attachment's EWS constructor, MailMessage2.MimeConversion.cs's
// ApplyTnefMessage). Scalars in the Get/Set form and arrays as properties, as the library's proxy classes hold them
// (MessageAddresses.cs); only the members callers use.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class EmbeddedMessage : MessageItem
{
    private MailboxHolder sender;

    private MailboxHolder from;

    public MailboxHolder GetSender()
    {
        return sender;
    }

    public void SetSender(MailboxHolder value)
    {
        sender = value;
    }

    public MailboxHolder GetFrom()
    {
        return from;
    }

    public void SetFrom(MailboxHolder value)
    {
        from = value;
    }

    [XmlArrayItem("Mailbox", IsNullable = false)]
    public EmailAddressType[] ToRecipients { get; set; }
}
