/*
 * Pairs a CellRecord with a mutable integer Index that starts at zero.
 */
using System;
#pragma warning disable 1591
#pragma warning disable 108

internal class CursorState
{
    internal CellRecord Record;

    internal int Index;

    internal CursorState(CellRecord record)
    {
        Record = record;
    }
}
