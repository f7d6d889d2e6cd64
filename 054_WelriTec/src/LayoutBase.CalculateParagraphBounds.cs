// The layout area remade at wrapped bounds (ColumnBalancer.PeekNextItem), the frame bounds of a framed paragraph (ColumnBalancer.LayoutFrameElements places its frame rows with them; twin piece *_6.5.6_ColumnBalancer
// eiz, the (Paragraph, RectangleF) one beside CalculateBounds = eix), as the 055 renderings LayoutItem2.CalculateParagraphBounds
// and LayoutElement.2.LayoutParagraph have it; and the line height of a font the column balancer measures lines with
// (ColumnBalancer.MeasureContentHeight; twin ColumnBalancer.9.2 eiq().rqw(font)), as ParagraphLayoutInfo.2 takes it for multiple line spacing.
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal abstract partial class LayoutBase
{
	/// <summary>
	/// Makes the layout area again at the bounds a line moves to around a floating shape (ColumnBalancer.PeekNextItem's wrap loop; twins
	/// ColumnBalancer.18 ejd(wrapped), BodyLayoutPass.2 UpdateBounds(wrapBounds)); the child layouter then gets this area. The
	/// readable renderings' two area makers over bounds alone (055 LayoutItem2 InitializeLayout/InitializeFixedLayout) differ
	/// only in the owner spacing, which the plain area keeps none of, so it makes the area as ejc does.
	/// </summary>
	protected void ejr(RectangleF bounds)
	{
		ejc(bounds);
	}

	/// <summary>
	/// Bounds of a paragraph's frame in the free area: the frame width and an exact frame height (twips; the high bit marks
	/// an automatic height, which keeps the area's), placed by the frame's horizontal and vertical position in its section.
	/// </summary>
	internal RectangleF CalculateParagraphBounds(Paragraph paragraph, RectangleF floatingItemBounds)
	{
		ParagraphFormat format = paragraph.Format;
		Section section = FindSection(paragraph) as Section;
		float x = floatingItemBounds.X;
		float y = floatingItemBounds.Y;
		float width = floatingItemBounds.Width;
		if (format.FrameWidth != 0)
		{
			width = format.FrameWidthEx;
		}
		float height = floatingItemBounds.Height;
		if (format.FrameHeight != 0)
		{
			ushort frameHeight = (ushort)format.FrameHeight;
			if ((frameHeight & 0x8000) == 0)
			{
				height = (frameHeight & 0x7FFF) / 20f;
			}
		}
		if (section != null)
		{
			x = GetFrameX(format, section, floatingItemBounds, width);
			y = GetFrameY(format, section, floatingItemBounds, height);
		}
		return new RectangleF(x, y, width, height);
	}
}

internal partial class FontResolver
{
	/// <summary>
	/// The line height of a font (its line spacing in the font metrics), which multiple line spacing scales by twelfths.
	/// </summary>
	internal float GetLineHeight(Font font)
	{
		return (float)this.GetFontMetrics(font).GetLineHeight();
	}
}
