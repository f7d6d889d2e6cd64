/*
 * A 32-bit flag set in which FlagN has only bit N-1 set, so Flag1 | Flag3 is 5 and the members
 * together fill all 32 bits.
 */
using System;

namespace WelriTec
{
    /// <summary>
    /// The uint base is needed because Flag32 is 2147483648, one past int.MaxValue; [Flags] makes
    /// ToString list the set members joined by commas, so 5 prints as "Flag1, Flag3".
    /// </summary>
    [Flags]
    internal enum BitFlags32 : uint
    {
        Flag1 = 1,
        Flag2 = 2,
        Flag3 = 4,
        Flag4 = 8,
        Flag5 = 16,
        Flag6 = 32,
        Flag7 = 64,
        Flag8 = 128,
        Flag9 = 256,
        Flag10 = 512,
        Flag11 = 1024,
        Flag12 = 2048,
        Flag13 = 4096,
        Flag14 = 8192,
        Flag15 = 16384,
        Flag16 = 32768,
        Flag17 = 65536,
        Flag18 = 131072,
        Flag19 = 262144,
        Flag20 = 524288,
        Flag21 = 1048576,
        Flag22 = 2097152,
        Flag23 = 4194304,
        Flag24 = 8388608,
        Flag25 = 16777216,
        Flag26 = 33554432,
        Flag27 = 67108864,
        Flag28 = 134217728,
        Flag29 = 268435456,
        Flag30 = 536870912,
        Flag31 = 1073741824,
        Flag32 = 2147483648
    }
}
