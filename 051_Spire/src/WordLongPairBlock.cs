/*
 * Pack = 2 places the LongPair at offset 2, which gives 18 bytes.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 2)]
struct WordLongPairBlock
{
    public UInt16 Word;
    public LongPair Pair;
}
