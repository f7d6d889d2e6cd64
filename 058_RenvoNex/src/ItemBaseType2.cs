using System.Xml.Serialization;

// Exchange web-service proxy data class: the base of SyncResponseMessage (RenvoNex.4.2.cs), missing from the library's
// generated proxy. No member of it is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ItemBaseType2
{
}
