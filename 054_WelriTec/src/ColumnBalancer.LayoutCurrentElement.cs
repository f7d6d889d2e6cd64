/*
 * Adds the current layout block to the page bounds and lays it out against the given layout. When
 * the owning section, or a child window's section parent, is flagged for relayout, the page bounds
 * are collapsed first. The block's visibility then carries to the page bounds before fields,
 * frames and arrangement run.
 */
using System.Drawing;
using System.Resources;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class ColumnBalancer : LayoutBase
{
	private void LayoutCurrentElement(LayoutBase A_0)
	{
		bool resetBounds = false;
		if (CurrentBlock.Owner() is Section)
		{
			resetBounds = (CurrentBlock.Owner() as Section).ReLayout;
		}
		else if (CurrentBlock.Owner() is ChildWindow
			&& (CurrentBlock.Owner() as ChildWindow).Parent is Section
			&& ((CurrentBlock.Owner() as ChildWindow).Parent as Section).ReLayout)
		{
			resetBounds = true;
		}

		if (resetBounds)
		{
			LayoutBlock bounds = PageBounds;
			RectangleF rect = CurrentBlock.Bounds();
			// Keeps only the block's location and sets a zero size.
			bounds.Bounds(new RectangleF(rect.Location, default(SizeF)));
		}

		PageBounds.Children().AddNode(CurrentBlock);

		Break pageBreak = CurrentBlock.Owner() as Break;
		if (pageBreak != null
			&& pageBreak.BreakType == BreakType.PageBreak
			&& pageBreak.OwnerParagraph != null
			&& pageBreak.OwnerParagraph.IsInCell)
		{
			// A page break whose paragraph is inside a table cell is forced visible.
			CurrentBlock.IsVisible = true;
		}

		PageBounds.IsVisible = CurrentBlock.IsVisible;
		LayoutFieldsAndFrames();
		ArrangeFrame(A_0);
	}

	private bool CanWrapTable()
	{
		if (!(CurrentBlock.Owner() is Table))
		{
			return true;
		}
		Table table = CurrentBlock.Owner() as Table;
		if (!table.IsTextBox)
		{
			return true;
		}
		TextBoxFormat format = table.TextBoxFormat;
		if (format.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			return true;
		}
		// Only a text-box table with a non-inline wrapping style reaches false; every other owner
		// returns true.
		return false;
	}
}
