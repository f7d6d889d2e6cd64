/*
 * Fills a paragraph's background with a solid colour and gets its border rectangle for layout.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
	internal void FillParagraphBackground(Paragraph paragraph, RectangleF bounds)
	{
		Color color = Color.Empty;
		DocumentObject documentObject = FindSectionOrCell(paragraph.Owner);
		// Only paragraphs whose nearest section or cell owner is a Section get a background; any
		// others return unpainted.
		if (!(documentObject is Section))
		{
			return;
		}
		// A colour set on the paragraph's own format overrides its style's colour.
		if (paragraph.Format.HasValue(21))
		{
			color = paragraph.Format.BackColor;
		}
		else if (paragraph.ParaStyle != null)
		{
			color = paragraph.ParaStyle.ParagraphFormat.BackColor;
		}
		if (!color.IsEmpty)
		{
			FillSolidRectangle(color, bounds);
		}
	}

	internal RectangleF GetBorderRectangle(Paragraph paragraph, LayoutBlock block)
	{
		bool firstFlag = true;
		bool secondFlag = true;
		// Both out flags are discarded; only the rectangle is returned.
		return ComputeBorderRectangle(paragraph, block, out firstFlag, out secondFlag);
	}
}
