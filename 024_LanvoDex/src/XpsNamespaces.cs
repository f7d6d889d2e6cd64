/// <summary>
/// Gathers namespace URI strings as constants, so code can use them by name instead of repeating
/// the literal text.
/// </summary>
internal class XpsNamespaces
{
    #region Namespaces
    /// <summary>
    /// Unlike the rest, this value sits under the openxmlformats package relationships path rather
    /// than the xps 2005/06 schema root.
    /// </summary>
    public const string CorePropertiesNs = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";
    /// <summary>
    /// Being const, these values are copied into referencing assemblies at compile time, so
    /// changing one needs those assemblies rebuilt.
    /// </summary>
    public const string SignatureDefinitionsNs = "http://schemas.microsoft.com/xps/2005/06/signature-definitions";
    public const string DiscardControlNs = "http://schemas.microsoft.com/xps/2005/06/discard-control";
    public const string DocumentStructureNs = "http://schemas.microsoft.com/xps/2005/06/documentstructure";
    public const string PrintTicketNs = "http://schemas.microsoft.com/xps/2005/06/printticket";
    public const string RequiredResourceNs = "http://schemas.microsoft.com/xps/2005/06/required-resource";
    public const string RestrictedFontNs = "http://schemas.microsoft.com/xps/2005/06/restricted-font";
    public const string FixedRepresentationNs = "http://schemas.microsoft.com/xps/2005/06/fixedrepresentation";
    public const string StoryFragmentsNs = "http://schemas.microsoft.com/xps/2005/06/storyfragments";
    #endregion
}
