// Exchange web-service proxy enumeration (BodyTypeType of the types schema), missing from the library's generated proxy
// (Reference.cs holds the A..D part of the list). Format of an item body.
namespace RenvoNex.Implementation.Webservice.Reference {
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    internal enum BodyTypeType {
        HTML,
        Text,
    }
}
