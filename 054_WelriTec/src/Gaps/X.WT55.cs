// Written from its callers (WT55 S22): the LayoutNode state LayoutNode.3 (moving, fitting) and the page renderers read, twins of
// LayoutBlock's (Section/SetContainer, IsHidden, currentIndex/context/TopEdge/LeftEdge, ComputeMinLeft).
using System;
using WelriTec;
using WelriTec.Documents;

#if WELRITEC_LAYOUTNODE_RENDERING // the page and FontResolver work on LayoutBlock: the LayoutNode rendering of the laid-out node is out (WT99 S24)
internal partial class LayoutNode
{
	// The page the node was laid out on (SetHost in LayoutNode.3 = LayoutBlock.SetContainer).
	private PageLayoutCalculator host;

	// Set on a node holding floating content; SetParent carries it up one level (LayoutNode.3 = LayoutBlock.4 IsHidden).
	private bool containsFloating;

	// The child whose top is the line top (int.MinValue while unset, so LayoutChildren leaves the line alone), the line's font
	// metrics, its top and baseline (twins LayoutBlock currentIndex, context, topEdge, leftEdge).
	private int index = int.MinValue;

	private FontMetrics flow;

	private float lineTop = float.MinValue;

	private float contentTop = float.MinValue;

	private float baseline = float.MinValue;

	/// <summary>
	/// The page of this node, else the nearest ancestor's (twin LayoutBlock.Section); null when none is set.
	/// </summary>
	internal PageLayoutCalculator itz()
	{
		if (host != null)
		{
			return host;
		}
		if (parent != null)
		{
			return parent.itz();
		}
		return null;
	}

	internal PageLayoutCalculator GetLayoutPage()
	{
		return itz();
	}

	internal PageLayoutCalculator GetLayoutCalculator()
	{
		return itz();
	}

	internal bool ContainsFloating()
	{
		return containsFloating;
	}

	internal void SetContainsFloating(bool value)
	{
		containsFloating = value;
	}

	internal void SetLineTop(float value)
	{
		lineTop = value;
	}

	internal void SetBaseline(float value)
	{
		baseline = value;
	}

	// The pieces of a line split around a float or page break: the line's last piece is split (the next one goes on), its first one
	// continued (twins LayoutBlock IsSplit/IsContinued: ParagraphLayouter.7 = FontResolver.6 sets them, ParagraphLayouter.11 =
	// FontResolver.9 reads them to join a run border to its neighbours). isx(bool) is the first-piece flag's setter (IsFirst/gax:
	// ParagraphLayouter.3 IsVisible = true = FontResolver.2 isx(true)).
	private bool isSplit;

	private bool isContinued;

	internal void iti(bool value)
	{
		isSplit = value;
	}

	internal bool isx()
	{
		return isSplit;
	}

	internal void itk(bool value)
	{
		isContinued = value;
	}

	internal bool itj()
	{
		return isContinued;
	}

	internal void isx(bool value)
	{
		gax(value);
	}

	/// <summary>
	/// The smallest left among the left-aligned child tables and paragraphs; float.MaxValue when there is none (twin
	/// LayoutBlock.ComputeMinLeft).
	/// </summary>
	private float GetMinLeft()
	{
		float minLeft = float.MaxValue;
		int count = GetChildren().Count;
		for (int i = 0; i < count; i++)
		{
			LayoutNode child = GetChildren().GetAt(i);
			Table table = child.GetContent() as Table;
			if (table != null && table.TableFormat.HorizontalAlignment == RowAlignment.Left)
			{
				minLeft = Math.Min(child.GetBounds().X, minLeft);
			}
			Paragraph paragraph = child.GetContent() as Paragraph;
			if (paragraph != null && paragraph.Format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left)
			{
				minLeft = Math.Min(child.GetBounds().X, minLeft);
			}
		}
		return minLeft;
	}
}
#endif

internal partial class PageLayoutCalculator
{
	// The section a node's page lays out and the part of the page being drawn, under the names the paragraph drawing reads them
	// by through LayoutNode.itz() (FontResolver.4 lih()/lhk() = ParagraphLayouter.5 Section.SourceSection()/DrawState).
	internal WelriTec.Interface.ISection lih()
	{
		return SectionSource;
	}

	internal WelriTec.Documents.Rendering.DrawPageState lhk()
	{
		return DrawState;
	}

	internal WelriTec.Documents.Rendering.DrawPageState GetTextAnchor()
	{
		return DrawState;
	}

	// The body height between the header and footer bands (PageLayoutCalculator.7.2 ComputeBodyHeight) under the names the table and
	// picture layouters read it by (DocumentLayoutHelper.7 vko, PictureLayouter.7 BodyHeight; twin PageLayoutCalculator.8).
	internal float vko()
	{
		return ComputeBodyHeight();
	}

	internal float BodyHeight()
	{
		return ComputeBodyHeight();
	}
}
