// Exchange web-service proxy enumeration (PhoneNumberKeyType of the types schema), missing from the library's generated proxy
// (Reference.cs holds the A..D part of the list). Key of a contact's phone entry. ItemPropertyPath.cs's ItemKind2 is the same list under coded member names (Option0..18, global namespace); callers name this one, qualified by this namespace.
namespace RenvoNex.Implementation.Webservice.Reference {
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    internal enum PhoneNumberKeyType {
        AssistantPhone,
        BusinessFax,
        BusinessPhone,
        BusinessPhone2,
        Callback,
        CarPhone,
        CompanyMainPhone,
        HomeFax,
        HomePhone,
        HomePhone2,
        Isdn,
        MobilePhone,
        OtherFax,
        OtherTelephone,
        Pager,
        PrimaryPhone,
        RadioPhone,
        Telex,
        TtyTddPhone,
    }
}
