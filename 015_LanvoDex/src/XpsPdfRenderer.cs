/*
 * Picks a text indent from a PDF string format (first-line indent on horizontal overflow,
 * otherwise paragraph indent), returning zero for a null format.
 */
using System;
using System.Drawing;
using LanvoDex.Graphics;

internal partial class XpsPdfRenderer : IDisposable
{
    private float ComputeIndentWidth(PdfStringFormat format, SizeF layoutSize, bool horizontalOverflow)
    {
        float indent = 0;

        if (format != null)
        {
            if (horizontalOverflow)
            {
                indent = format.FirstLineIndent;
            }
            else
            {
                indent = format.ParagraphIndent;
            }

            // A width of zero or less skips the clamp; width 50 with indent 80 yields 50.
            if (layoutSize.Width > 0)
            {
                indent = Math.Min(layoutSize.Width, indent);
            }
        }

        return indent;
    }
}
