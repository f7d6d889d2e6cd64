using System.Xml.Serialization;

// Exchange web-service proxy data class (the types-namespace AttachmentType), missing from the library's generated
// proxy: the stored attachment a GetAttachment call returns. Only the members AttachmentPart and AttachmentInfo read.
[XmlInclude(typeof(FileAttachmentType)), XmlInclude(typeof(ItemAttachmentType))]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class AttachmentBase
{
    public IdentifiedEntity AttachmentId { get; set; }

    public string Name { get; set; }

    public string ContentType { get; set; }

    public string ContentId { get; set; }

    public string Description { get; set; }

    public int Size { get; set; }

    [XmlIgnore]
    public bool SizeSpecified { get; set; }
}
