/*
 * Holds a list of items together with two long counters, a timestamp and a revision, through plain
 * getter and setter methods. Nothing is validated or derived. The counters start at zero and the
 * list at null until set, and Items returns the stored list itself rather than a copy.
 */
using System.Runtime.CompilerServices;
using System.Collections;
using System.Drawing.Drawing2D;
using Microsoft.Win32;

internal class ShapeState
{
    private ArrayList items;

    private long timestamp;

    private long revision;

    [SpecialName]
    internal ArrayList Items()
    {
        return items;
    }

    [SpecialName]
    internal void SetItems(ArrayList value)
    {
        items = value;
    }

    [SpecialName]
    internal long Timestamp()
    {
        return timestamp;
    }

    [SpecialName]
    internal void SetTimestamp(long value)
    {
        timestamp = value;
    }

    [SpecialName]
    internal long Revision()
    {
        return revision;
    }

    [SpecialName]
    internal void SetRevision(long value)
    {
        revision = value;
    }
}
