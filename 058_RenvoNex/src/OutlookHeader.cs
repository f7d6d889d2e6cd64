using System.Xml.Serialization;

// Exchange web-service proxy data class (InternetHeaderType: one Internet header of an item, name as an attribute and
// the value as text), missing from the library's generated proxy; named OutlookHeader by MailMessage2.MimeConversion.cs's
// FromOutlookItem (the item's InternetMessageHeaders).
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class OutlookHeader
{
    [XmlAttribute]
    public string HeaderName { get; set; }

    [XmlText]
    public string Value { get; set; }
}
