/*
 * Paints a paragraph's background color into a rectangle when the paragraph sits in a section, and
 * gets a paragraph rectangle from an overload whose two out flags are discarded.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class spr᪺ : RendererBase, IDisposable
{
    internal void ᜀ(Paragraph A_0, RectangleF A_1)
    {
        Color empty = Color.Empty;
        DocumentObject owner = ᜂ(A_0.Owner);
        if (!(owner is Section))
        {
            return;
        }
        Color backColor;
        // A color set on the paragraph itself (format key 21) wins over its style's color.
        if (A_0.Format.HasValue(21))
        {
            backColor = A_0.Format.BackColor;
        }
        else if (A_0.ParaStyle != null)
        {
            backColor = A_0.ParaStyle.ParagraphFormat.BackColor;
        }
        else
        {
            backColor = Color.Empty;
        }
        empty = backColor;
        // If no color is found, no background is painted.
        if (empty.IsEmpty)
        {
            return;
        }
        ᜀ(empty, A_1);
    }

    internal RectangleF ᜆ(Paragraph A_0, spr᪁ A_1)
    {
        bool flag = true;
        bool flag2 = true;
        return ᜀ(A_0, A_1, out flag, out flag2);
    }
}
