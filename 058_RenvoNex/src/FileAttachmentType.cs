using System.Xml.Serialization;

// Exchange web-service proxy data class (FileAttachmentType), missing from the library's generated proxy: a file
// attachment with its bytes, as AttachmentPart reads it.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class FileAttachmentType : AttachmentBase
{
    [XmlElement(DataType = "base64Binary")]
    public byte[] Content { get; set; }
}
