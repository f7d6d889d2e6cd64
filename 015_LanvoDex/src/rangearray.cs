/*
 * Widths for a run of consecutive glyph indices that begins at a start index. AppendTo writes the
 * run to a PdfArray as the start number followed by a nested array of the widths.
 */
using System;
using LanvoDex.Actions;

internal class RangeArray : WidthRange
{
    private int m_start;
    private int[] m_widths;

    public RangeArray(int start, int[] widths)
    {
        if (widths == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));

        m_start = start;
        m_widths = widths;
    }

    internal override int StartIndex
    {
        get
        {
            return m_start;
        }
    }

    internal override int EndIndex
    {
        get
        {
            // Start 32 with three widths covers 32 to 34; an empty array gives start - 1, so the
            // indexer rejects every index.
            return StartIndex + m_widths.Length - 1;
        }
    }

    internal override int this[int index]
    {
        get
        {
            if (index < StartIndex || index > EndIndex)
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12));

            // Subtracting StartIndex maps index 33 in that example to m_widths[1].
            return m_widths[index - StartIndex];
        }
    }

    internal override void AppendTo(PdfArray array)
    {
        array.Add(new PdfNumber(StartIndex));
        PdfArray widths = new PdfArray(m_widths);
        array.Add(widths);
    }

    internal override WidthRange Clone()
    {
        RangeArray range = MemberwiseClone() as RangeArray;
        // The widths are copied, so the clone and the original can change independently.
        range.m_widths = (int[])m_widths.Clone();
        return range;
    }
}
