using System.Xml.Serialization;

// Exchange web-service proxy data class (PostReplyItemType: the "PostReplyItem" response object), missing from the library's generated proxy;
// RenvoNex.4.2.cs's ItemBag element list named it ItemIdHolder, which is the left-out TimeZoneDefinition.cs's time-zone transition.
// In the schema it derives, through ResponseObjectType, from the MessageType (EmbeddedMessage), as the Outlook side's ReplyAction. No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class PostReplyItem : EmbeddedMessage
{
}
