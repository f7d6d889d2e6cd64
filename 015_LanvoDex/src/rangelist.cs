/*
 * Glyph widths looked up through a list of WidthRange entries added by AddEntry, with a default
 * width for indices that no range covers.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class RangeList : IGlyphWidths
{
    private List<WidthRange> m_ranges;
    private int m_defaultValue;

    public RangeList(int defaultValue)
    {
        m_ranges = new List<WidthRange>();
        m_defaultValue = defaultValue;
    }

    public int DefaultValue
    {
        get
        {
            return m_defaultValue;
        }
    }

    public override int this[int index]
    {
        get
        {
            int width = DefaultValue;
            // Every range is checked and the last match wins. With ranges 10 to 20 and 15 to 25,
            // index 16 takes the second range's width, and index 30 returns DefaultValue.
            foreach (WidthRange range in m_ranges)
            {
                if (index >= range.StartIndex && index <= range.EndIndex)
                    width = range[index];
            }
            return width;
        }
    }

    public override int Count
    {
        get
        {
            // Counts ranges, not glyphs.
            return m_ranges.Count;
        }
    }

    public void AddEntry(WidthRange range)
    {
        if (range == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 9));

        m_ranges.Add(range);
    }

    public override IGlyphWidths Clone()
    {
        RangeList list = MemberwiseClone() as RangeList;
        // Each range is cloned, so the copy shares no ranges with the original.
        list.m_ranges = new List<WidthRange>(m_ranges.Count);
        foreach (WidthRange range in m_ranges)
            list.m_ranges.Add(range.Clone());
        return list;
    }

    internal override PdfArray ToPdfArray()
    {
        PdfArray array = new PdfArray();
        // Ranges are appended in insertion order, all into one flat array.
        foreach (WidthRange range in m_ranges)
            range.AppendTo(array);
        return array;
    }
}
