/*
 * Computes a paragraph's bounds and paints its background. The back color comes from the paragraph
 * style, but a value set on the paragraph's own format replaces it, and the fill happens only when
 * a color results and the resolved owner is a Section.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal class ParagraphRenderer : cj, IDisposable
{
    internal void DrawBackground(Paragraph paragraph, RectangleF rect)
    {
        DocumentObject owner = ᜂ(paragraph.Owner);
        Color c = Color.Empty;
        if (paragraph.ParaStyle != null)
        {
            c = paragraph.ParaStyle.ParagraphFormat.BackColor;
        }
        
        // A directly set format value takes precedence over the style's color.
        if (paragraph.Format.HasValue(21))
        {
            c = paragraph.Format.BackColor;
        }
        if ((!c.IsEmpty) && ( owner is Section))
        {
            ᜀ(c, rect);
        }
    }


    internal RectangleF GetParagraphBounds(Paragraph paragraph, spr᪃ layoutContext)
    {
        bool renderedSpanFullWidth = true;
        bool renderedSuccessfully = true;

        // Both out flags are discarded, so callers get only the rectangle.
        return ᜀ(paragraph, layoutContext, out renderedSpanFullWidth, out renderedSuccessfully);
    }
}
