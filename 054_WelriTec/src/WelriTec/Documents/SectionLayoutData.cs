// Written from its callers: the section's layout data (page count and column-balance state) and the paginator's visitor joins.
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

// The section's layout data (Section.CreateLayoutInfo) as the page layouter reads it through Identity(): the count of pages
// laid out in the section (the twins call it GetPageCount/SetPageCount, PageLayouter.6 and DocumentLayouter.2) and the
// column-balance state BodyLayoutPass.3 sets and a new page or section clears (DocumentPaginator.StartNewPage, twin DocumentLayouter.6).
internal partial class LayoutContainer2
{
	private int sectionPageCount;

	private bool columnsMerged;

	private bool balanceRequested;

	private bool hasColumnBreak;

	private float balancedHeight;

	internal int GetContainerAndSplitIndex()
	{
		return sectionPageCount;
	}

	internal void SetContainerAndSplitIndex(int value)
	{
		sectionPageCount = value;
	}

	internal int GetCount()
	{
		return sectionPageCount;
	}

	// The section's page count, which the SECTIONPAGES fields of its pages show (DocumentPaginator.ColumnFit ApplyItems).
	internal int GetIndex()
	{
		return sectionPageCount;
	}

	internal void SetValue(int value)
	{
		sectionPageCount = value;
	}

	internal int __n624b60c58c9d8bfb6ff1886c()
	{
		return sectionPageCount;
	}

	internal void __n5feceb66ffc86f38d952786c(int value)
	{
		sectionPageCount = value;
	}

	// The columns were laid out again once merged (BodyLayoutPass.3, with the height; twin Section.ReLayout, ColumnBalancer.2.2).
	internal void __n785f3ec7eb32f30b90cd0fcf(bool value)
	{
		columnsMerged = value;
	}

	// The columns are balanced before a continuous section break (BodyLayoutPass.3, with the height).
	internal void __n535fa30d7e25dd8a49f15367(bool value)
	{
		balanceRequested = value;
	}

	// A column break was laid out in the section (BookmarkTextFitter.2; twin Section.IsColumnsBreak, PictureLayouter.Layout).
	internal void __nc2356069e9d1e79ca9243781(bool value)
	{
		hasColumnBreak = value;
	}

	// The height of the balanced columns.
	internal void __n6b86b273ff34fce19d6b804e(float value)
	{
		balancedHeight = value;
	}
}

// The page visitor the layout driver lays a body out for (the paginator and its header/footer DualPassVisitor implement it):
// it hands out the next column area, takes each finished column, says whether layout goes on with the rest of a split
// container, and measures the nodes laid out above a section break (twins: the area/block callbacks of DocumentLayouter.4.2/.5.2,
// ElementRenderer of the LayoutBlock layouters).
internal interface IPageLayoutVisitor
{
	bool Arrange(out RectangleF pageBounds, out RectangleF columnBounds, ref int columnIndex, ref bool isSplit, bool toDraw);

	void Process(LayoutBlock node);

	bool TryHandle(ParagraphHolder remainder, LayoutState state, LayoutBlock node, ref bool handled);

	void Visit(LayoutBlock node);
}

internal partial class DocumentPaginator : IPageLayoutVisitor
{
	// A finished body column goes to the page's node list after the header and footer (twin DocumentLayouter.5.2).
	void IPageLayoutVisitor.Process(LayoutBlock node)
	{
		GetActiveItem().HeaderFooterNodes().AddNode(node);
	}

	// After a column: a break that goes on into a new section first closes the balanced-column record, a column or page
	// break is recorded, and the section state starts over when the rest belongs to another section (twin DocumentLayouter.5.2).
	bool IPageLayoutVisitor.TryHandle(ParagraphHolder remainder, LayoutState state, LayoutBlock node, ref bool handled)
	{
		if (remainder == null)
		{
			throw new System.ArgumentNullException();
		}
		if (remainder.Count2 < 1)
		{
			throw new WelriTec.Documents.DLSException("");
		}
		IRenderSurface item = remainder[0];
		WelriTec.Interface.ISection section = item as WelriTec.Interface.ISection;
		if (section == null && item is ParagraphHolder)
		{
			section = (item as ParagraphHolder).Parent as WelriTec.Interface.ISection;
		}
		bool recorded = AddColumnRecord(section, node, handled);
		if (!recorded && section != null && handled)
		{
			return false;
		}
		handled = HandleBreakElement(node, handled, recorded);
		if (section == null)
		{
			throw new WelriTec.Documents.DLSException("");
		}
		if (currentSection != section)
		{
			currentSection = section;
			(currentSection as IHasIdentity).Identity().__n785f3ec7eb32f30b90cd0fcf(false);
			(currentSection as IHasIdentity).Identity().__nc2356069e9d1e79ca9243781(false);
			ResetSectionState();
		}
		return true;
	}
}

namespace WelriTec.Documents
{
	// The library's document exception: layout and load faults throw it, DLSSerializationException extends it.
	internal class DLSException : System.Exception
	{
		public DLSException(string message)
			: base(message)
		{
		}

		public DLSException(string message, System.Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
