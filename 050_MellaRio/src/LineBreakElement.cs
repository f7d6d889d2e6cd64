/// <summary>
/// A header or footer element that adds no members of its own.
/// </summary>
internal class LineBreakElement : HeaderFooterElement
{
	public LineBreakElement()
	{ }
}
