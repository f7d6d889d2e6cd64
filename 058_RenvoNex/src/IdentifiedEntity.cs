using System.Xml.Serialization;

// Exchange web-service proxy data class (AttachmentIdType: the id of a stored attachment), missing from the
// library's generated proxy; named IdentifiedEntity by AttachmentIdsType.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class IdentifiedEntity
{
    [XmlAttribute]
    public string Id { get; set; }
}
