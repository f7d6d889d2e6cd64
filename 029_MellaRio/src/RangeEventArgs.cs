/*
 * Event arguments carrying a start and an end position as 64-bit values, set only through the
 * constructor.
 */
using System;

internal class RangeEventArgs : EventArgs
{
    private Int64 start;
    private Int64 end;

    public Int64 Start { get { return start; } }

    public Int64 End { get { return end; } }

    public RangeEventArgs(Int64 start, Int64 end)
    {
        this.start = start;
        this.end = end;
    }
}
