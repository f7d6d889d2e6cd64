using System.Xml.Serialization;

// Exchange web-service proxy data class (ContactItemType: a contact item), missing from the library's generated proxy.
// ItemsContainer lists it as the "Contact" item (so it derives from MessageItem, the ItemType); the item's contact
// fields are read only by the contact sections (not in the build yet), so none is declared here.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ContactRecord : MessageItem
{
}
