/// <summary>
/// Namespace strings held as constants: the legacy VML, Office and Word URNs, plus the Open XML
/// relationships and WordprocessingML main namespace URIs.
/// </summary>
internal class OfficeNamespaces {
    internal const string VmlNamespace = "urn:schemas-microsoft-com:vml";
    internal const string OfficeNamespace = "urn:schemas-microsoft-com:office:office";
    internal const string WordNamespace = "urn:schemas-microsoft-com:office:word";
    internal const string RelationshipsNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
    internal const string WordProcessingMlNamespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
}
