/*
 * Glyph widths stored as one dense array indexed from zero, with a bounds-checked indexer, a deep
 * Clone and conversion to a PdfArray.
 */
using System;
using LanvoDex.Actions;

internal class GlyphWidthArray : IGlyphWidths
{
    private int[] m_widths;

    internal GlyphWidthArray(int[] widths)
    {
        if (widths == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));

        // The array is kept by reference, so later changes the caller makes to it show through
        // here.
        m_widths = widths;
    }

    public override int this[int index]
    {
        get
        {
            if (index < 0 || index >= m_widths.Length)
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));

            return m_widths[index];
        }
    }

    public override int Count
    {
        get
        {
            return m_widths.Length;
        }
    }

    public override IGlyphWidths Clone()
    {
        GlyphWidthArray array = MemberwiseClone() as GlyphWidthArray;
        // Copying the array keeps edits to either instance from reaching the other.
        array.m_widths = (int[])m_widths.Clone();
        return array;
    }

    internal override PdfArray ToPdfArray()
    {
        PdfArray array = new PdfArray(m_widths);
        return array;
    }
}
