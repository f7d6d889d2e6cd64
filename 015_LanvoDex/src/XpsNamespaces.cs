/*
 * Gathers the namespace URIs of XPS documents and Open Packaging package parts as named string
 * constants, so other code can refer to them by name instead of repeating the URI text.
 */
using LanvoDex.General.Paper.Xml;

internal class XpsNamespaces
{
    public const string ContentTypesNamespace = "http://schemas.openxmlformats.org/package/2006/content-types";

    public const string CorePropertiesNamespace = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";

    public const string DigitalSignatureNamespace = "http://schemas.openxmlformats.org/package/2006/digital-signature";

    public const string RelationshipsNamespace = "http://schemas.openxmlformats.org/package/2006/relationships";

    public const string DiscardControlNamespace = "http://schemas.microsoft.com/xps/2005/06/discard-control";

    public const string DocumentStructureNamespace = "http://schemas.microsoft.com/xps/2005/06/documentstructure";

    public const string XpsNamespace = "http://schemas.microsoft.com/xps/2005/06";

    /// <summary>
    /// XpsNamespaceAlias and XpsNamespaceAlias2 hold exactly the same URI as XpsNamespace, so
    /// comparing against any one of the three gives the same result.
    /// </summary>
    public const string XpsNamespaceAlias = "http://schemas.microsoft.com/xps/2005/06";

    public const string XpsNamespaceAlias2 = "http://schemas.microsoft.com/xps/2005/06";

    public const string PrintSchemaFramework = "http://schemas.microsoft.com/windows/2003/08/printing/printsche\r\nmaframework";

    public const string PrintSchemaKeywords = "http://schemas.microsoft.com/windows/2003/08/printing/printsche\r\nmakeywords";

    public const string ResourceDictionaryKeyNamespace = "http://schemas.microsoft.com/xps/2005/06/resourcedictionary-key";

    public const string SignatureDefinitionsNamespace = "http://schemas.microsoft.com/xps/2005/06/signature-definitions";

    /// <summary>
    /// Same value as DocumentStructureNamespace, so either name can be used.
    /// </summary>
    public const string DocumentStructureAlias = "http://schemas.microsoft.com/xps/2005/06/documentstructure";
}
