/*
 * Two 64-bit signed values, 16 bytes, nested in packed layouts elsewhere.
 */
using System;

struct LongPair
{
    public Int64 First;
    public Int64 Second;
}
