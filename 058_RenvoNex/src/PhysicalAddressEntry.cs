using System.Xml.Serialization;

// Exchange web-service proxy data class (PhysicalAddressDictionaryEntryType: one postal address of a contact under
// its key), missing from the library's generated proxy; members in the schema's order.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class PhysicalAddressEntry
{
    public string Street { get; set; }

    public string City { get; set; }

    public string State { get; set; }

    public string CountryOrRegion { get; set; }

    public string PostalCode { get; set; }

    [XmlAttribute]
    public RenvoNex.Implementation.Webservice.Reference.PhysicalAddressKeyType Key { get; set; }
}
