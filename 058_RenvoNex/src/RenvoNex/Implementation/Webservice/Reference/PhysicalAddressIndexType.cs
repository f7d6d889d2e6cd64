// Exchange web-service proxy enumeration (PhysicalAddressIndexType of the types schema), missing from the library's generated proxy
// (Reference.cs holds the A..D part of the list). Which postal address of a contact is the mailing address.
namespace RenvoNex.Implementation.Webservice.Reference {
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    internal enum PhysicalAddressIndexType {
        None,
        Business,
        Home,
        Other,
    }
}
