// Exchange web-service proxy enumeration (LegacyFreeBusyType of the types schema), missing from the library's generated proxy
// (Reference.cs holds the A..D part of the list). A free/busy entry's status (LegacyFreeBusyEntry in Type.cs); same order as the library's EwsUserBusyness numbers.
namespace RenvoNex.Implementation.Webservice.Reference {
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    internal enum LegacyFreeBusyType {
        Free,
        Tentative,
        Busy,
        OOF,
        NoData,
    }
}
