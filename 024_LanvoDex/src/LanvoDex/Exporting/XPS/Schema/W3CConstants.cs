namespace LanvoDex.Exporting.XPS.Schema
{
    /// <summary>
    /// Contains constants for standard URI&#x27;s that are used in the XPS specification.
    /// </summary>
    internal class W3CConstants
    {
        /// <summary>
        /// Open Packaging Convention relationship type URI for the core-properties metadata part.
        /// </summary>
        public const string MetadataCorePropertiesNamespace = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";

        /// <summary>
        /// Namespace URI for describing signature definitions in an XPS document.
        /// </summary>
        public const string SignatureDefinitionsNamespace = "http://schemas.microsoft.com/xps/2005/06/signature-definitions";
        /// <summary>
        /// Discard control namespace URI for describing elements of the XPS document that would not be applicable in a newer document version.
        /// </summary>
        public const string DiscardControlNamespace = "http://schemas.microsoft.com/xps/2005/06/discard-control";
        /// <summary>
        /// Namespace URI for the document structure object model.
        /// </summary>
        public const string DocumentStructureNamespace = "http://schemas.microsoft.com/xps/2005/06/documentstructure";
        /// <summary>
        /// Namespace URI for print tickets.
        /// </summary>
        public const string PrintTicketNamespace = "http://schemas.microsoft.com/xps/2005/06/printticket";
        /// <summary>
        /// Namespace URI for describing required resources.
        /// </summary>
        public const string RequiredResourceNamespace = "http://schemas.microsoft.com/xps/2005/06/required-resource";
        /// <summary>
        /// Namespace URI for describing restricted fonts.
        /// </summary>
        public const string RestrictedFontNamespace = "http://schemas.microsoft.com/xps/2005/06/restricted-font";
        /// <summary>
        /// Namespace URI for the fixed-representation object model.
        /// </summary>
        public const string FixedRepresentationNamespace = "http://schemas.microsoft.com/xps/2005/06/fixedrepresentation";
        /// <summary>
        /// Namespace URI for describing story fragments.
        /// </summary>
        public const string StoryFragmentsNamespace = "http://schemas.microsoft.com/xps/2005/06/storyfragments";
    }
}
