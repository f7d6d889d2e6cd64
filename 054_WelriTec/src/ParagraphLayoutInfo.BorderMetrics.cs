// Written from its callers: the paragraph layout data's border room, its position on the page and its break flags under the names the layouters read them by.

internal partial class ParagraphLayoutInfo
{
	// The border room InitializeBorder (ParagraphLayoutInfo.2) fills: the border widths are kept in the paddings, as the twin
	// ParagraphLayoutInfo.3 CalcBorder keeps them; the spaces between border and text beside them.
	internal ParagraphLayoutInfo BorderMetrics
	{
		get { return this; }
	}

	internal double TopBorderWidth
	{
		get { return Paddings.Top; }
		set { Paddings.Top = value; }
	}

	internal double BottomBorderWidth
	{
		get { return Paddings.Bottom; }
		set { Paddings.Bottom = value; }
	}

	internal float TopSpace { get; set; }

	internal float BottomSpace { get; set; }

	// Where the paragraph starts on the page: the client-area top (or frame top/left) the body layouter and the column
	// balancer set, which the floating picture layouters add a paragraph-relative picture's offset to.
	internal float YPosition { get; set; }

	internal float XPosition { get; set; }

	internal void SetVerticalPosition(float y)
	{
		YPosition = y;
	}

	internal void SetHorizontalPosition(float x)
	{
		XPosition = x;
	}

	internal float GetTop()
	{
		return YPosition;
	}

	// Names the column balancer (.4.3) and the picture layouter (.10) use for the same pair.
	internal void cdm(float y)
	{
		YPosition = y;
	}

	internal void cdo(float x)
	{
		XPosition = x;
	}

	internal float cdl()
	{
		return YPosition;
	}

	// The left edge a framed paragraph's border box is moved to (ParagraphLayouter.21; the X is only set for frames, BodyLayouter.4).
	internal float GetIndentPosition()
	{
		return XPosition;
	}

	// Break flags of the previous paragraph InitializeSpacing/InitializePageBreak read (twin ParagraphLayoutInfo.3:
	// GetBreakAfter, GetSectionBreakPage, GetPageBreakAfter).
	internal bool EndsWithBreak
	{
		get { return BreakAfter; }
	}

	internal bool IsBreakApplied
	{
		get { return IsSectionBreak; }
	}

	internal bool HasBreakCharacter
	{
		get { return PageBreakAfter; }
	}

	// The paragraph's indent offset (ParagraphLayoutInfo.2 IndentOffset) is cleared: when negative, before a split paragraph's
	// last node goes back to be laid out again (BodyLayouter.TrySplitLastNode, ColumnBalancer.ParagraphHasColumnBreak); when positive, before the
	// rest of a split paragraph is laid out (ColumnBalancer.SplitElement, BodyLayouter.5; twins FrameLayoutEngine.5/_ebf hgx).
	internal void ResetSplitOffset()
	{
		IndentOffset = 0f;
	}

	// The stored spacing values under the method names the line renderings read them by (LayoutNode.2, ParagraphLayouter.8;
	// twins FrameLayout.3 / LayoutItem.3 SpaceAfter(), SpaceBefore(), LineSpacing()).
	internal float GetSpaceBefore()
	{
		return SpacingBefore;
	}

	internal float GetSpaceAfter()
	{
		return SpacingAfter;
	}

	internal float GetLineSpacing()
	{
		return LineSpacing;
	}
}
