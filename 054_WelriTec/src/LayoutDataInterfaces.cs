// Written from its callers: joins of the layout data interfaces (the item's layout data, its four-side spacings).

// The layout data under the name TabStopLayout, FlagState and SpacingAdjuster extend and the layouters cast Identity()/hk to
// (the twin TabStopLayout.2 extends ChildLayoutBase, the same class).
global using BlockSpacing = LayoutContainer2;
// The four-side spacing CellFormat2's StartRange/EndRange and the layout data's spacing getters return (read with
// GetLeft/GetTop/GetRight/GetBottom, FontResolver.ResolveFontRun).
global using SpacingMetrics = BorderSpacing;

// ShapeObject2 draws itself in its laid-out node (its own RenderBackground/RenderDecorations, the owner's drawing steps
// LayoutNode.2 Render calls); it re-lists the item interfaces DocumentObject implements so those take the place
// of DocumentObject's empty ones.
internal partial class ShapeObject2 : IHasIdentity, LayoutElement2
{
}

// The layout data as the spacing pair (CellFormat2): FontResolver.ResolveFontRun reads StartRange + EndRange where its twin FontResolver.SplitTextByMatches
// reads Paddings + Margins.
internal partial class LayoutContainer2 : WelriTec.CellFormat2
{
	public BorderSpacing StartRange()
	{
		return Paddings;
	}

	public BorderSpacing EndRange()
	{
		return Margins;
	}

	internal bool IsVerticalText()
	{
		return verticalParagraphText;
	}

	/// <summary>
	/// The cell's border room, kept as the margins (CellLayout.2 sets them; FloatingLayoutChecker.10 adds it to the padding as
	/// FontResolver.SplitTextByMatches adds Margins).
	/// </summary>
	internal BorderSpacing GetBorders()
	{
		return Margins;
	}

	// The spacings under the page renderer's hashed names: 32 the paddings (TableRowLayout.10 takes it off the cell height where
	// its twin TableLayoutEngine.11 takes GetPadding()), 33 the margins (BodyLayoutPass.11 names it margins).
	internal BorderSpacing __ne29c9c180c6279b0b02abd6a()
	{
		return Paddings;
	}

	internal BorderSpacing __nc6f3ac57944a531490cd3990()
	{
		return Margins;
	}
}

internal partial class BorderSpacing
{
	internal double GetVertical()
	{
		return top + bottom;
	}

	internal double GetHorizontal()
	{
		return left + right;
	}

	// The four sides under the names the page renderer reads them by (FontResolver.CalculateParagraphBounds/.ArrangeWrappedObjects/.DrawParagraphBorder: top ipt, bottom ipx, right ipv;
	// BookmarkTextFitter.10 adds ipq + ipv to a width and ipt + ipx to a height).
	internal double ipq()
	{
		return left;
	}

	internal double ipt()
	{
		return top;
	}

	internal double ipv()
	{
		return right;
	}

	internal double ipx()
	{
		return bottom;
	}
}
