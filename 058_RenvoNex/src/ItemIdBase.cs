using System.Xml.Serialization;

// Exchange web-service proxy data class (BaseItemIdType: the abstract base of the item ids), missing from the library's
// generated proxy; ExportItemsRequest lists its item ids as ItemIdBase[]. No members of its own.
[XmlInclude(typeof(ItemIdType))]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal abstract class ItemIdBase
{
}
