using System.Xml.Serialization;

// Exchange web-service proxy data class (MeetingRequestMessageType: a meeting request), missing from the library's generated proxy; named MeetingRequestItem by ItemsContainer's
// item element list. Derives from the MeetingMessageType, as in the schema. No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class MeetingRequestItem : MeetingMessageItem
{
}
