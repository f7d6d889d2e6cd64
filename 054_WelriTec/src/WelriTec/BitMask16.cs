/*
 * Sixteen single-bit flags declared from the high bit down, with BitN equal to 1 << N, so Bit15 |
 * Bit0 is 32769.
 */
using System;

namespace WelriTec
{
    [Flags]
    internal enum BitMask16 : int
    {
        Bit15 = 32768,
        Bit14 = 16384,
        Bit13 = 8192,
        Bit12 = 4096,
        Bit11 = 2048,
        Bit10 = 1024,
        Bit9 = 512,
        Bit8 = 256,
        Bit7 = 128,
        Bit6 = 64,
        Bit5 = 32,
        Bit4 = 16,
        Bit3 = 8,
        Bit2 = 4,
        Bit1 = 2,
        Bit0 = 1
    }
}
