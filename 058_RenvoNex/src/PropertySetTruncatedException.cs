// Written from its callers (PropertySetCodec): the exception its bounds checks throw when a
// property-set stream is missing or shorter than declared; Load catches it and reads nothing.
using System;

internal class PropertySetTruncatedException : Exception
{
    internal PropertySetTruncatedException()
        : base("The property stream is shorter than its declared size.")
    {
    }
}
