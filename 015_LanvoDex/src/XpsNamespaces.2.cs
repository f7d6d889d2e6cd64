/*
 * Holds namespace URIs as public string constants for core properties, signatures, discard
 * control, document structure, print tickets, required resources, restricted fonts, fixed
 * representation and story fragments. Being const, the values cannot change at run time.
 */
using System.Runtime.CompilerServices;

internal class XpsNamespaces
{
    public const string CorePropertiesNamespace = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";
    public const string SignatureNamespace = "http://schemas.microsoft.com/xps/2005/06/signature-definitions";
    public const string DiscardControlNamespace = "http://schemas.microsoft.com/xps/2005/06/discard-control";
    public const string DocumentStructureNamespace = "http://schemas.microsoft.com/xps/2005/06/documentstructure";
    public const string PrintTicketNamespace = "http://schemas.microsoft.com/xps/2005/06/printticket";
    public const string RequiredResourceNamespace = "http://schemas.microsoft.com/xps/2005/06/required-resource";
    public const string RestrictedFontNamespace = "http://schemas.microsoft.com/xps/2005/06/restricted-font";
    public const string FixedRepresentationNamespace = "http://schemas.microsoft.com/xps/2005/06/fixedrepresentation";
    public const string StoryFragmentsNamespace = "http://schemas.microsoft.com/xps/2005/06/storyfragments";
}
