/*
 * ArrayList with a DateTime indexer that unboxes on read, so a non-DateTime element throws
 * InvalidCastException.
 */
using System;
using System.Collections;

internal class DateTimeList : ArrayList
{
    internal DateTimeList()
    {
    }

    internal DateTimeList(DateTimeList other) : base(other)
    {
    }

    public new DateTime this[int index]
    {
        get { return (DateTime)base[index]; }
        set { base[index] = value; }
    }
}
