using System.Xml.Serialization;

// Exchange web-service proxy data class (MeetingResponseMessageType: a meeting response), missing from the library's generated proxy; named MeetingResponseItem by ItemsContainer's
// item element list. Derives from the MeetingMessageType, as in the schema. No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class MeetingResponseItem : MeetingMessageItem
{
}
