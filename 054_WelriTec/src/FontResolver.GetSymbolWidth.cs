// Written from its callers (LayoutBlock.ComputeLineOffset, LayoutNode.2 Render, ColumnBalancer.LayoutFrameElements): the
// measuring and drawing steps and the active block list of the page renderer, as the twin renderer ParagraphLayouter (.cs, .30,
// ITextToImageConverter piece) has them.
using System.Drawing;
using WelriTec;
using WelriTec.Fields;

internal partial class FontResolver
{
	/// <summary>
	/// Height a symbol gives its line: the ascent of its font (the run font on the PostScript canvas, the GDI+ font otherwise).
	/// </summary>
	internal float GetSymbolWidth(Symbol symbol)
	{
		if (this.GetUsePsConversion())
			return this.GetRunAscent(this.ResolveDefaultFont(symbol.CharacterFormat));
		return this.GetFontAscent(symbol.CharacterFormat.Font);
	}

	/// <summary>
	/// Font metrics of a footnote's reference mark, in its marker character format.
	/// </summary>
	internal FontMetrics GetFootnoteMarkerMetrics(Footnote footnote)
	{
		if (this.GetUsePsConversion())
			return this.GetRunFontMetrics(this.ResolveDefaultFont(footnote.MarkerCharacterFormat));
		return this.GetFontMetrics(this.GetFont(footnote.MarkerCharacterFormat));
	}

	// The renderer's active block list (ParagraphLayouter.cs keeps it as layoutContext, GetLayoutContext makes it on first use).
	private ChildItemList activeWidget;

	/// <summary>
	/// The list the frame layout gathers the blocks of a frame's paragraphs in (ColumnBalancer.LayoutFrameElements; BodyLayouter.7 cve(),
	/// FrameLayoutEngine.7 GetCurrentArea()): made on first use, as the twin renderer's GetLayoutContext makes it.
	/// </summary>
	internal ChildItemList ActiveWidget()
	{
		if (this.activeWidget == null)
		{
			this.activeWidget = new ChildItemList();
		}
		return this.activeWidget;
	}

	/// <summary>
	/// Draws the marker line of a section block: a black 1pt line down the left edge of the block.
	/// </summary>
	internal void RegisterNode(LayoutBlock node)
	{
		Pen pen = new Pen(Color.Black, 1f);
		PointF start = node.Bounds().Location;
		PointF end = new PointF(node.Bounds().X, node.Bounds().Bottom);
		if (this.GetUsePsConversion())
			this.GetPsRenderer().DrawLine(pen, start, end);
		else
			this.eml().DrawLine(pen, start, end);
	}
}
