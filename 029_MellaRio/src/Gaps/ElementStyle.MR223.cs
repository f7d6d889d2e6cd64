// Written from its callers (session 29 MR223, for EntryIndexer.6's chart line writer): the line-ends view of the chart
// line style under the name BorderWriter gives it (LineFormat.LineEndsView()): the style's own segments (GetPageLayout()).
internal partial class ElementStyle
{
	public IPageLayout LineEndsView() => GetPageLayout();
}
