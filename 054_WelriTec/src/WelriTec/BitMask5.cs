/*
 * Five single-bit flags, Bit0 to Bit4, which make 31 when all are set.
 */
using System;

namespace WelriTec
{
    [Flags]
    internal enum BitMask5 : int
    {
        Bit4 = 16,
        Bit3 = 8,
        Bit2 = 4,
        Bit1 = 2,
        Bit0 = 1
    }
}
