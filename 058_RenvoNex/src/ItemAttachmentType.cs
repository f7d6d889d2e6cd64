using System.Xml.Serialization;

// Exchange web-service proxy data class (ItemAttachmentType), missing from the library's generated proxy: an
// attachment that is itself an item (AttachmentPart reads its MIME content and subject).
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ItemAttachmentType : AttachmentBase
{
    [XmlElement("Item", typeof(MessageItem))]
    public MessageItem Item { get; set; }
}
