// Written from its callers (for EntryIndexer.WriteCell's chart line writer): the line-ends view of the chart
// line style and its line kind setter under the names BorderWriter gives them (LineFormat.LineEndsView(), Kind(value)):
// the style's own segments (GetPageLayout()) and mode (SetMode).
internal partial class ElementStyle
{
	public IPageLayout LineEndsView() => GetPageLayout();

	public void Kind(TextAlign value) => SetMode(value);
}
