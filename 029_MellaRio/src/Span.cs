/*
 * Holds a start and an end as longs, either given directly or produced by
 * PresetGeometry.ParseValue from two strings using the same lookup and item list.
 */
using System.Collections;

internal class Span
{
    public long Start;

    public long End;

    public Span(string startText, string endText, IDictionary lookup, ArrayList items)
    {
        Start = PresetGeometry.ParseValue(startText, lookup, items);
        End = PresetGeometry.ParseValue(endText, lookup, items);
    }

    public Span(long start, long end)
    {
        Start = start;
        End = end;
    }
}
