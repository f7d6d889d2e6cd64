/// <summary>
/// Relationship type URIs from the Open Packaging Conventions, one per kind of part a
/// WordprocessingML package links to. They cover core and extended properties, the main document,
/// styles, numbering, the font table and fonts, footnotes, endnotes, comments, settings, web
/// settings and images. There is also one key map customisation type.
/// </summary>
internal class RelationshipTypes
{
    public const string CoreProperties = @"http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";
    public const string Document = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
    public const string ExtendedProperties = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties";
    /// <summary>
    /// Unlike the others, this URI sits under the Microsoft Office schema namespace rather than the
    /// openxmlformats one.
    /// </summary>
    public const string KeyMapCustomizations = @"http://schemas.microsoft.com/office/2006/relationships/keyMapCustomizations";
    public const string Styles = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";
    public const string Numbering = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/numbering";
    public const string FontTable = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/fontTable";
    /// <summary>
    /// Font is the relationship for a font part, kept separate from FontTable above.
    /// </summary>
    public const string Font = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/font";

    /// <summary>
    /// Despite the short name Foot, this is the footnotes relationship type.
    /// </summary>
    public const string Foot = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/footnotes";
    public const string Endnotes = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/endnotes";
    public const string Comments = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";
    public const string Settings = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/settings";

    public const string WebSettings = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/webSettings";
    public const string Image = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
}
