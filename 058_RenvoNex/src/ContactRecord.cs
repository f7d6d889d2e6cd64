using System;
using System.Xml.Serialization;

// Exchange web-service proxy data class (ContactItemType: a contact item), missing from the library's generated proxy.
// ItemsContainer lists it as the "Contact" item (so it derives from MessageItem, the ItemType). Members: the schema's
// contact fields the contact sections and ContactItem read or write, in the schema's order; a DateTime or enum field
// goes with its XmlSerializer "...Specified" flag.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ContactRecord : MessageItem
{
    public string FileAs { get; set; }

    public FileAsMappingKind FileAsMapping { get; set; }

    [XmlIgnore]
    public bool FileAsMappingSpecified { get; set; }

    public string DisplayName { get; set; }

    public string GivenName { get; set; }

    public string Initials { get; set; }

    public string MiddleName { get; set; }

    public string Nickname { get; set; }

    public string CompanyName { get; set; }

    [XmlArrayItem("Entry", IsNullable = false)]
    public EmailAddressEntry[] EmailAddresses { get; set; }

    [XmlArrayItem("Entry", IsNullable = false)]
    public PhysicalAddressEntry[] PhysicalAddresses { get; set; }

    [XmlArrayItem("Entry", IsNullable = false)]
    public PhoneNumberEntry[] PhoneNumbers { get; set; }

    public string AssistantName { get; set; }

    public DateTime Birthday { get; set; }

    [XmlIgnore]
    public bool BirthdaySpecified { get; set; }

    public string BusinessHomePage { get; set; }

    public string Department { get; set; }

    public string Generation { get; set; }

    [XmlArrayItem("Entry", IsNullable = false)]
    public ImAddressEntry[] ImAddresses { get; set; }

    public string JobTitle { get; set; }

    public string Manager { get; set; }

    public string OfficeLocation { get; set; }

    public RenvoNex.Implementation.Webservice.Reference.PhysicalAddressIndexType PostalAddressIndex { get; set; }

    [XmlIgnore]
    public bool PostalAddressIndexSpecified { get; set; }

    public string Profession { get; set; }

    public string SpouseName { get; set; }

    public string Surname { get; set; }

    public DateTime WeddingAnniversary { get; set; }

    [XmlIgnore]
    public bool WeddingAnniversarySpecified { get; set; }
}
