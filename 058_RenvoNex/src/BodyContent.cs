using System.Xml.Serialization;

// Exchange web-service proxy data class (BodyType: an item's body text with its format), missing from the library's
// generated proxy; named BodyContent by the contact writer.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class BodyContent
{
    [XmlAttribute("BodyType")]
    public RenvoNex.Implementation.Webservice.Reference.BodyTypeType BodyType1 { get; set; }

    [XmlText]
    public string Value { get; set; }
}
