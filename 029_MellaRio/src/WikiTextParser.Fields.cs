using System;

// Written from their uses: the field half of the date/time section writer WikiTextParser (src/WikiTextParser.cs),
// held by no folder; the B twin TextSegmentParser.cs (out) lost the same fields (offsets, segments, toleranceMs, threshold). ParseFormat
// sets each one (types as assigned there: WikiTextParser.cs:84-88, 180, 325-331, 379-427) and Format, GetColumnIndexes,
// IsElapsedSpan and UsesSerialDates read them.
internal partial class WikiTextParser
{
    // The column indexes of the number parts, as GetColumnIndexes returns them.
    private int[] columnIndexes;

    // Half the last shown time unit in milliseconds (500, 50, 5 or 0), added before the parts truncate.
    private int roundingMilliseconds;

    // The latest value that can take the rounding offset without passing DateTime.MaxValue.
    private DateTime roundingLimit;

    // The section's parts: date/time patterns, tokens and number parts, in order.
    private IPtgFactory[] parts;

    // Whether a part shows a date or time, and whether one shows an elapsed-time counter.
    private bool hasDateTime;

    private bool hasElapsedTime;
}
