// Exchange web-service proxy enumeration (EmailAddressKeyType of the types schema), missing from the library's generated proxy
// (Reference.cs holds the A..D part of the list). Key of a contact's e-mail entry.
namespace RenvoNex.Implementation.Webservice.Reference {
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    internal enum EmailAddressKeyType {
        EmailAddress1,
        EmailAddress2,
        EmailAddress3,
    }
}
