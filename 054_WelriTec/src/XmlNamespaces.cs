/// <summary>
/// Holds namespace URI constants for Office, VML, Word and Office math XML, and the private
/// constructor prevents instances.
/// </summary>
internal class XmlNamespaces
{
    internal const string OfficeNamespace = "urn:schemas-microsoft-com:office:office";

    internal const string VmlNamespace = "urn:schemas-microsoft-com:vml";

    internal const string WordNamespace = "urn:schemas-microsoft-com:office:word";

    internal const string MathNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/math";

    private XmlNamespaces()
    {
    }
}
