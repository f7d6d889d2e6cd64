/// <summary>
/// Holds one layout entry: a visibility flag, four edge coordinates, spacing, an offset and an
/// anchor span. One constructor takes the numbers directly. The other resolves each string through
/// ChartModel.ayie against the given variables and formulas, and passes the anchor strings to Span
/// to be resolved with the same tables.
/// </summary>
internal class LayoutRecord
{
	public bool IsVisible;

	public long Left;

	public long Top;

	public long Right;

	public long Bottom;

	public long Spacing;

	public long Offset;

	public Span Anchor;

	public LayoutRecord(bool isVisible, long left, long top, long right, long bottom, long spacing, long offset, long anchorStart, long anchorEnd)
	{
		this.IsVisible = isVisible;
		this.Left = left;
		this.Top = top;
		this.Right = right;
		this.Bottom = bottom;
		this.Spacing = spacing;
		this.Offset = offset;
		this.Anchor = new Span(anchorStart, anchorEnd);
	}

	public LayoutRecord(bool isVisible, string left, string top, string right, string bottom, string spacing, string offset, string anchorStart, string anchorEnd, System.Collections.IDictionary variables, System.Collections.ArrayList formulas)
	{
		this.IsVisible = isVisible;
		this.Left = ChartModel.ayie(left, variables, formulas);
		this.Top = ChartModel.ayie(top, variables, formulas);
		this.Right = ChartModel.ayie(right, variables, formulas);
		this.Bottom = ChartModel.ayie(bottom, variables, formulas);
		this.Spacing = ChartModel.ayie(spacing, variables, formulas);
		this.Offset = ChartModel.ayie(offset, variables, formulas);
		this.Anchor = new Span(anchorStart, anchorEnd, variables, formulas);
	}
}
