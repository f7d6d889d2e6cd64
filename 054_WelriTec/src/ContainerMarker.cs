// Written from its callers (DocumentNodeHelper and BookmarkSource): the markup-level marker a custom XML node carries.
using WelriTec.Documents.Markup;

/// <summary>
/// A node that wraps content at a markup level (a custom XML element: inline content, blocks, rows or cells);
/// DocumentNodeHelper.IsAtMarkupLevel matches two markers by their levels.
/// </summary>
internal interface ContainerMarker
{
	MarkupLevel ᜀ { get; }
}
