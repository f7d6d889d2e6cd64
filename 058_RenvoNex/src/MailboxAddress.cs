using System.Xml.Serialization;

// Exchange web-service proxy data class (EmailAddressType: the mailbox of a distinguished folder in another
// mailbox), missing from the library's generated proxy; FolderReference holds it.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class MailboxAddress
{
    public string Name { get; set; }

    public string EmailAddress { get; set; }
}
