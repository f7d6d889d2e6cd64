using System.Xml.Serialization;

// Exchange web-service proxy enumeration (the types schema's FileAsMappingType: how a contact's "file as" text is built
// from its name parts), missing from the library's generated proxy; named FileAsMappingKind, with these member names, by
// its caller ContactName (ContactName.2.cs). Order: the schema's, with the caller's LastSpaceFirstMiddleSuffix in the
// place of the suffix form (not certain).
[XmlType("FileAsMappingType", Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum FileAsMappingKind
{
    None,
    LastCommaFirst,
    FirstSpaceLast,
    Company,
    LastCommaFirstCompany,
    CompanyLastFirst,
    LastFirst,
    LastFirstCompany,
    CompanyLastCommaFirst,
    LastSpaceFirstMiddleSuffix,
    LastSpaceFirstCompany,
    CompanyLastSpaceFirst,
    LastSpaceFirst,
}
