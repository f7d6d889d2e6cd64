using System.Xml.Serialization;

// Exchange web-service proxy data class: the base of the response messages (ItemResponseMessage in
// RenvoNex.0.ItemResponseMessage.cs and the left-out CreateItemResponse/DeleteItemResponse/EmptyResponse), missing from the
// library's generated proxy. No member of it is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class ResponseMessageBase2
{
}
