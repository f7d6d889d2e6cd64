internal class RelationshipTypes
{
    /// <summary>
    /// Relationship type used to identify the core properties part of a package.
    /// </summary>
    public const string CorePropertiesNamespace = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";

    /// <summary>
    /// Relationship type used to identify the signature definitions part in a document.
    /// </summary>
    public const string SignatureDefinitionsNamespace = "http://schemas.microsoft.com/xps/2005/06/signature-definitions";

    /// <summary>
    /// Relationship type used to identify the Discard Control part in a document.
    /// </summary>
    public const string DiscardControlNamespace = "http://schemas.microsoft.com/xps/2005/06/discard-control";

    /// <summary>
    /// Relationship type used to identify the Document Structure part in a document.
    /// </summary>
    public const string DocumentStructureNamespace = "http://schemas.microsoft.com/xps/2005/06/documentstructure";

    /// <summary>
    /// Relationship type used to identify the Print Ticket part for a document.
    /// </summary>
    public const string PrintTicketNamespace = "http://schemas.microsoft.com/xps/2005/06/printticket";

    /// <summary>
    /// Relationship type used to identify a required resource.
    /// </summary>
    public const string RequiredResourceNamespace = "http://schemas.microsoft.com/xps/2005/06/required-resource";

    /// <summary>
    /// Relationship type used to identify the local restricted font part of document that the current part is part of.
    /// </summary>
    public const string RestrictedFontNamespace = "http://schemas.microsoft.com/xps/2005/06/restricted-font";

    /// <summary>
    /// Relationship type used to identify the documents within a package.
    /// </summary>
    public const string FixedRepresentationNamespace = "http://schemas.microsoft.com/xps/2005/06/fixedrepresentation";

    /// <summary>
    /// Relationship type used to identify the Story Fragments part of a document.
    /// </summary>
    public const string StoryFragmentsNamespace = "http://schemas.microsoft.com/xps/2005/06/storyfragments";
}
