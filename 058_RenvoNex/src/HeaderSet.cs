using System.Xml.Serialization;

// Exchange web-service proxy data class (MimeContentType: an item's MIME text, base64, with its character set),
// missing from the library's generated proxy; named HeaderSet by its callers.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class HeaderSet
{
    [XmlAttribute]
    public string CharacterSet { get; set; }

    [XmlText]
    public string Value { get; set; }
}
