// Exchange web-service proxy enumeration (MailboxTypeType of the types schema), missing from the library's generated proxy
// (Reference.cs holds the A..D part of the list). Kind of mailbox an e-mail entry points at (EmailAddressEntry.MailboxType).
namespace RenvoNex.Implementation.Webservice.Reference {
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    internal enum MailboxTypeType {
        Mailbox,
        PublicDL,
        PrivateDL,
        Contact,
        PublicFolder,
    }
}
