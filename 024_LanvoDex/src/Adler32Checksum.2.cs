/*
 * Computes Adler-32 checksums: two running sums modulo 65521, with the low sum packed in the lower
 * 16 bits and the high sum above it. ComputeAdler32 starts from 1 and delegates to UpdateAdler,
 * which can also extend an existing checksum over more bytes.
 */
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.IO;
using global::System.Text;

#pragma warning disable 1591, 1574, 0162

internal class Adler32Checksum
{
    private const int Shift = 16;

    private const int Base = 65521;

    private const int MaxBlock = 3800;

    public static void UpdateAdler(ref long adler, byte[] buffer, int offset, int count)
    {
        uint value = (uint)adler;
        uint low = value & 65535U;
        uint high = value >> Shift;

        while (count > 0)
        {
            // The modulo is applied only once per block of up to 3800 bytes, which keeps both uint
            // sums from overflowing before they are reduced.
            int block = Math.Min(count, MaxBlock);
            count -= block;

            while (--block >= 0)
            {
                low += buffer[offset++] & 0xffU;
                high += low;
            }

            low %= Base;
            high %= Base;
        }

        adler = (high << Shift) | low;
    }

    public static long ComputeAdler32(byte[] buffer, int offset, int count)
    {
        long adler = 1L;
        UpdateAdler(ref adler, buffer, offset, count);
        return adler;
    }
}
