/*
 * Cuts a text into segments tied to fonts, using runs read from the anchor's payload as 4-byte
 * pairs of a 16-bit start position and a 16-bit font index. Each run reaches the next run's start,
 * and the last run reaches the end of the text.
 */
using System;
using System.Collections;
class SplitSegment
{
    internal string Text;
    internal FontFormat Owner;
    internal int Position;
    internal ItemKind Mode = ItemKind.None;
    /// <summary>
    /// For "Hello world" with runs (0,1) and (6,5), the loop adds "Hello " with font 1, then the
    /// tail adds "world" with font 5, which resolves to list entry 4.
    /// </summary>
    internal static ArrayList SplitRanges(PayloadResource anchor, FontFormat defaultFont, Workbook3 workbook)
    {
        string text = anchor.Name;
        byte[] runs = anchor.GetPayload();
        ArrayList segments = new ArrayList();
        int start = -1;
        int fontIndex = -1;
        int offset = 0;
        while (offset < runs.Length)
        {
            int position = CellTokenMapper.ReadUInt16(runs, offset);
            int font = CellTokenMapper.ReadUInt16(runs, offset + 2);
            // Text before a first run that starts after 0 takes the default font. A first run that
            // starts past the end instead gives all but the last character to that run's font, and
            // the method returns at once.
            if (offset == 0 && position != 0)
            {
                if (position <= text.Length)
                {
                    SplitRanges(segments, text, 0, position, defaultFont, workbook);
                }
                else
                {
                    SplitRanges(segments, text, 0, text.Length - 1, font, workbook);
                    return segments;
                }
            }
            if (start != -1)
            {
                SplitRanges(segments, text, start, position, fontIndex, workbook);
            }
            start = position;
            fontIndex = font;
            offset += 4;
        }
        if (start != -1 && start < text.Length)
        {
            SplitRanges(segments, text, start, text.Length, fontIndex, workbook);
        }
        return segments;
    }

    /// <summary>
    /// This overload does not clamp, so both bounds must lie inside the string; equal bounds add an
    /// empty segment.
    /// </summary>
    internal static void SplitRanges(ArrayList segments, string s, int start, int end, FontFormat font, Workbook3 workbook)
    {
        if (end < start)
        {
            return;
        }
        SplitSegment segment = new SplitSegment();
        segment.Text = s.Substring(start, end - start);
        segment.Owner = font;
        segments.Add(segment);
    }

    /// <summary>
    /// Starts at or past the end are dropped, and ends are clamped to the length. A negative font
    /// leaves Owner null, indexes above 4 shift down by one, and indexes still beyond the font list
    /// fall back to entry 0.
    /// </summary>
    private static void SplitRanges(ArrayList segments, string s, int start, int end, int font, Workbook3 workbook)
    {
        if (start > end)
        {
            return;
        }
        if (start >= s.Length)
        {
            return;
        }
        if (end > s.Length)
        {
            end = s.Length;
        }
        SplitSegment segment = new SplitSegment();
        segment.Text = s.Substring(start, end - start);
        if (font < 0)
        {
            segment.Owner = null;
        }
        else
        {
            if (font > 4)
            {
                font--;
            }
            if (font < workbook.acym().fge().Count)
            {
                segment.Owner = (FontFormat)workbook.acym().fge()[font];
            }
            else
            {
                segment.Owner = (FontFormat)workbook.acym().fge()[0];
            }
        }
        segments.Add(segment);
    }
}
