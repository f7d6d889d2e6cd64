using System.Xml.Serialization;

// Exchange web-service proxy data class (BaseFolderIdType: the abstract folder reference), missing from the library's
// generated proxy: FolderIdParser returns a FolderReference (distinguished folder) or an ItemId (folder id) as it,
// and the folder lists of the requests hold it. No members of its own; ItemId.cs names it BaseItemId (alias).
[XmlInclude(typeof(FolderReference)), XmlInclude(typeof(ItemId))]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal abstract class ItemBaseType
{
}
