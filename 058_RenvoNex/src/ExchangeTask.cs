using System.Xml.Serialization;

// Exchange web-service proxy data class (TaskType: a task item), missing from the library's generated proxy; named ExchangeTask by ItemsContainer's
// item element list. Derives from the ItemType, as in the schema. No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ExchangeTask : MessageItem
{
}
