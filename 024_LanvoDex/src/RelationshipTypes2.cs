/// <summary>
/// package relationship types
/// </summary>
internal class RelationshipTypes2
{
    /// <summary>
    /// Relationship type of the core properties part; it sits under the package namespace, while
    /// most other entries here use the officeDocument namespace.
    /// </summary>
    public const string CorePropertiesType = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";

    /// <summary>
    /// Relationship type that a package uses to point at its main document part.
    /// </summary>
    public const string OfficeDocumentType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";

    public const string ExtendedPropertiesType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties";

    /// <summary>
    /// The only entry whose namespace differs from all the others, so it matches only by this exact
    /// text.
    /// </summary>
    public const string KeyMapCustomizationsType = "http://schemas.microsoft.com/office/2006/relationships/keyMapCustomizations";

    public const string StylesType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";

    public const string NumberingType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/numbering";

    public const string FontTableType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/fontTable";

    /// <summary>
    /// Targets a single font part, unlike FontTableType, which targets the font table part.
    /// </summary>
    public const string FontType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/font";

    public const string FootnotesType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/footnotes";

    public const string EndnotesType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/endnotes";

    public const string CommentsType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";

    public const string SettingsType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/settings";

    public const string WebSettingsType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/webSettings";

    /// <summary>
    /// Relationship type for a picture part referenced from another part.
    /// </summary>
    public const string ImageType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";

    /// <summary>
    /// No instance state: every member is a constant, so the constructor does nothing.
    /// </summary>
    public RelationshipTypes2()
    {
    }
}
