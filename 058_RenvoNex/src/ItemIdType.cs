using System.Xml.Serialization;

// Exchange web-service proxy data class (ItemIdType: the id and change key of an item), missing from the library's
// generated proxy; the requests carry it as their ItemId / OldItemId elements (a type apart from ItemId, the folder id).
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ItemIdType : ItemIdBase
{
    [XmlAttribute]
    public string Id { get; set; }

    [XmlAttribute]
    public string ChangeKey { get; set; }
}
