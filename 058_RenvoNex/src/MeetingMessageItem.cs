using System.Xml.Serialization;

// Exchange web-service proxy data class (MeetingMessageType: a meeting message), missing from the library's generated proxy; named MeetingMessageItem by ItemsContainer's
// item element list. Derives from the MessageType (EmbeddedMessage), as in the schema. No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class MeetingMessageItem : EmbeddedMessage
{
}
