/*
 * Flag bits 0 to 3 and 6 are named and bits 4 and 5 are not, so all the named bits together make
 * 79.
 */
using System;

namespace WelriTec
{
    [Flags]
    internal enum BitMask7 : int
    {
        Bit6 = 64,
        Bit3 = 8,
        Bit2 = 4,
        Bit1 = 2,
        Bit0 = 1
    }
}
