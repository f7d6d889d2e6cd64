using System.Xml.Serialization;

// Exchange web-service proxy data class (the types-namespace ItemType, named MessageItem by ItemsContainer, whose
// item elements all derive from it), missing from the library's generated proxy. Only the members callers read.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class MessageItem
{
    public HeaderSet MimeContent { get; set; }

    public string ItemClass { get; set; }

    public string Subject { get; set; }

    public BodyContent Body { get; set; }

    [XmlArrayItem("InternetMessageHeader", IsNullable = false)]
    public OutlookHeader[] InternetMessageHeaders { get; set; }
}
