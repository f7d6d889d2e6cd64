/// <summary>
/// Gathers namespace strings for Open Packaging Conventions package parts, XPS document markup and
/// two print schema vocabularies as compile-time constants. Several names share one value:
/// XpsNs2005, XpsSchemaNs and XpsBaseNs hold the same XPS namespace, and DocumentStructureNs equals
/// DocumentStructureAltNs, so comparing by value cannot tell those names apart. Being const, each
/// value is copied into callers when they are compiled, so a caller built separately keeps the old
/// string until it is rebuilt.
/// </summary>
internal class XmlNamespaces
{
    public const string ContentTypesNs = "http://schemas.openxmlformats.org/package/2006/content-types";

    public const string CorePropertiesNs = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";

    public const string DigitalSignatureNs = "http://schemas.openxmlformats.org/package/2006/digital-signature";

    public const string RelationshipsNs = "http://schemas.openxmlformats.org/package/2006/relationships";

    public const string DiscardControlNs = "http://schemas.microsoft.com/xps/2005/06/discard-control";

    public const string DocumentStructureNs = "http://schemas.microsoft.com/xps/2005/06/documentstructure";

    public const string XpsNs2005 = "http://schemas.microsoft.com/xps/2005/06";

    public const string XpsSchemaNs = "http://schemas.microsoft.com/xps/2005/06";

    public const string XpsBaseNs = "http://schemas.microsoft.com/xps/2005/06";

    public const string PrintSchemaFrameworkNs = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";

    public const string PrintSchemaKeywordsNs = "http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords";

    public const string ResourceDictionaryKeyNs = "http://schemas.microsoft.com/xps/2005/06/resourcedictionary-key";

    public const string SignatureDefinitionsNs = "http://schemas.microsoft.com/xps/2005/06/signature-definitions";

    public const string DocumentStructureAltNs = "http://schemas.microsoft.com/xps/2005/06/documentstructure";
}
