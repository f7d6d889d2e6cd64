using System.Xml.Serialization;

// Exchange web-service proxy data class (PhoneNumberDictionaryEntryType: one phone number of a contact under its key),
// missing from the library's generated proxy; the contact sections read and write Contact.PhoneNumbers with it.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class PhoneNumberEntry
{
    [XmlAttribute]
    public RenvoNex.Implementation.Webservice.Reference.PhoneNumberKeyType Key { get; set; }

    [XmlText]
    public string Value { get; set; }
}
