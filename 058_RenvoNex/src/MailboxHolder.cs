using System.Xml.Serialization;

// Exchange web-service proxy data class (SingleRecipientType: one mailbox, an item's Sender or From), missing from the
// library's generated proxy; named MailboxHolder by MailMessage2.MimeConversion.cs's ApplyTnefMessage.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class MailboxHolder
{
    [XmlElement("Mailbox")]
    public EmailAddressType Item { get; set; }
}
