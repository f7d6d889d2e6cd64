using System.Xml.Serialization;

// Exchange web-service proxy data class (CalendarItemType: a calendar item), missing from the library's generated proxy; named CalendarItemEntry by ItemsContainer's
// item element list. Derives from the ItemType, as in the schema. No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class CalendarItemEntry : MessageItem
{
}
