// Written from its callers (TableRenderer.DrawPageContent, PageSectionStack.AddCell, ImageRenderer.BuildCellLayout's General
// alignment of a text cell; the twin PrintLayout.AddCells asks FormatChecker.HasMixedFormatting the same): whether a text,
// or any run of a cell's text, holds right-to-left characters, the Hebrew and Arabic blocks RowCollector reorders
// (U+0590..U+06FF).
using System.Collections;

internal static class ListMeasure
{
    internal static bool anep(string text)
    {
        if (text == null)
            return false;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] >= '\u0590' && text[i] <= '\u06FF')
                return true;
        }
        return false;
    }

    // The runs (Segment2) of a cell's text.
    internal static bool anep(ArrayList segments)
    {
        if (segments == null)
            return false;
        foreach (Segment2 segment in segments)
        {
            if (anep(segment.Text))
                return true;
        }
        return false;
    }
}
