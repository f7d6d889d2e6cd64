/*
 * Records where a progress step happened: its source, offset and length, all fixed at
 * construction; the length is stored as an int and exposed widened to long.
 */
using System;

/// <summary>
/// Reports progress of a data operation.
/// </summary>
internal class ProgressEventArgs2 : EventArgs
{
    private int length;
    private long offset;
    private ExpandFlags source;

    internal ProgressEventArgs2(ExpandFlags source, long offset, int length)
    {
        this.source = source;
        this.offset = offset;
        this.length = length;
    }

    public long Length
    {
        get { return length; }
    }

    public long Offset
    {
        get { return offset; }
    }

    internal ExpandFlags Source
    {
        get { return source; }
    }
}
