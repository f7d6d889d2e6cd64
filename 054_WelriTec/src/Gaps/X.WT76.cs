// Written from its callers (WT76): the paragraph's layout data made on first use, and its split and pending page-break state.

namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		// The paragraph's layout data (indents, spacing, list label, borders, breaks), which the layouters and the paginator read
		// through Identity()/LayoutInfo as ParagraphLayoutInfo (as TableCell makes its CellLayout).
		protected override void CreateLayoutInfo()
		{
			LayoutInfo = new ParagraphLayoutInfo(this);
		}
	}
}

// How a split paragraph was split (DocumentPaginator.5 tests it against None; twin DocumentLayouter.ClassWithLayout: != 0).
internal enum ParagraphSplitKind
{
	None = 0
}

internal partial class ParagraphLayoutInfo
{
	private bool isSplit;

	private ParagraphSplitKind splitKind;

	private bool pageBreakPending;

	// The paragraph was split over columns or pages (ColumnBalancer.5.3 clears it once the rest is laid out; DocumentPaginator.5).
	internal bool IsSplit()
	{
		return isSplit;
	}

	internal void SetSplit(bool value)
	{
		isSplit = value;
	}

	internal ParagraphSplitKind GetSplitKind()
	{
		return splitKind;
	}

	// A page break after the paragraph still waits to be applied (DocumentPaginator.5 applies and clears it; ColumnBalancer.19
	// reads it with HasPageBreakAfter).
	internal bool IsPageBreakPending()
	{
		return pageBreakPending;
	}

	internal void SetPageBreakPending(bool value)
	{
		pageBreakPending = value;
	}

	// A framed paragraph: the area a floating picture anchored in it may take is the frame's, less its indents
	// (FloatingLayoutChecker.6 and its twin PictureLayouter.7; BodyLayouter.4 places framed paragraphs at their frame bounds).
	internal bool IsFramed()
	{
		return IsFrame;
	}

	internal bool HasIndents()
	{
		return IsFrame;
	}
}
