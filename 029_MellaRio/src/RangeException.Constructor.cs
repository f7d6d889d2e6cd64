// Written from its caller (XlsRange.CheckRange, shared array formulas): the exception with its message after the
// class's own "Invalid range. " text.
using System;

internal partial class RangeException
{
    internal RangeException(string message)
        : base(InvalidRangeMessage + message)
    {
    }
}
