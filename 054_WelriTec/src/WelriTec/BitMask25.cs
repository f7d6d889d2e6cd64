/*
 * Flag bits 0 to 8 and 16 to 24 are named, while bits 9 to 15 are not, so a value holding any of
 * them, such as 513, makes ToString print the whole number.
 */
using System;

namespace WelriTec
{
    [Flags]
    internal enum BitMask25 : int
    {
        Bit0 = 1,
        Bit1 = 2,
        Bit2 = 4,
        Bit3 = 8,
        Bit4 = 16,
        Bit5 = 32,
        Bit6 = 64,
        Bit7 = 128,
        Bit8 = 256,
        Bit16 = 65536,
        Bit17 = 131072,
        Bit18 = 262144,
        Bit19 = 524288,
        Bit20 = 1048576,
        Bit21 = 2097152,
        Bit22 = 4194304,
        Bit23 = 8388608,
        Bit24 = 16777216
    }
}
