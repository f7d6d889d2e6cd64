// Written from its callers (062 and 015 CropMargins.GetHashCode: HashDouble of each margin, shifted and xor-ed): the hash code of a
// double from its 64 bits, the two halves xor-ed.
using System;

internal static class HashMath
{
    internal static int HashDouble(double value)
    {
        long bits = BitConverter.DoubleToInt64Bits(value);
        return (int)bits ^ (int)(bits >> 32);
    }
}
