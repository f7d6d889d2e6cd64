using System.Xml.Serialization;

// Exchange web-service proxy data class (RemoveItemType: the "RemoveItem" response object), missing from the library's generated proxy;
// named ExchangeItemType by RenvoNex.4.2.cs's ItemBag element list. In the schema it derives, through ResponseObjectType, from the
// MessageType (EmbeddedMessage). No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ExchangeItemType : EmbeddedMessage
{
}
