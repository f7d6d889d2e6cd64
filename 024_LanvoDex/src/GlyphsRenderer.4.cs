/*
 * Picks one text line's indent from a string format, capped at the layout width; a null format
 * gives zero.
 */
using System;
using System.Drawing;
using LanvoDex.Graphics;

internal partial class GlyphsRenderer : IDisposable
{
	private float ComputeFirstLineIndent(PdfStringFormat format, SizeF size, bool isFirstLine)
	{
		float result = 0f;
		if (format != null)
		{
			if (isFirstLine)
			{
				result = format.FirstLineIndent;
			}
			else
			{
				result = format.ParagraphIndent;
			}
			// Width zero or less leaves the indent uncapped; width 50, indent 80 gives 50.
			if (size.Width > 0f)
			{
				result = Math.Min(size.Width, result);
			}
		}
		return result;
	}
}
