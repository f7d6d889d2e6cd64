/*
 * Reads a stream one bit at a time, loading one byte whenever the previous one is used up. Within
 * each byte, bits come either from the most significant end or from the least significant end.
 * ReadBit advances a position that ReadBits also uses, so single-bit and multi-bit reads can be
 * mixed, and a multi-bit read may start mid-byte.
 */
using System;

using System.IO;

internal class BitReader2
{
    private const int BitsPerByte = 8;

    private readonly BinaryReader reader;

    private readonly bool msbFirst;

    private byte currentByte;

    /// <summary>
    /// Index 0–7 of the next bit in currentByte. A value of 0 means the next ReadBit loads a fresh
    /// byte, and BinaryReader.ReadByte throws EndOfStreamException when no byte is left.
    /// </summary>
    private int bitPosition;

    public BitReader2(Stream stream, bool msbFirst)
    {
        reader = new BinaryReader(stream);
        currentByte = 0;
        bitPosition = 0;
        this.msbFirst = msbFirst;
    }

    public bool ReadBit()
    {
        if (bitPosition == 0)
        {
            currentByte = reader.ReadByte();
        }

        bool result = IsBitSet();
        bitPosition++;
        if (bitPosition == BitsPerByte)
        {
            bitPosition = 0;
        }

        return result;
    }

    public long ReadBits(int count)
    {
        int num = 3;
        if (!msbFirst)
        {
            throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", num));
        }

        if (count < 0 || count > 63)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", num));
        }

        if (count == 0)
        {
            return 0L;
        }

        long result = 0L;
        // The first bit read becomes the most significant, so reading 1, 0, 1 with count 3 adds 4
        // and 1 for 5. Capping count at 63 keeps the top mask at bit 62, so the result is never
        // negative.
        long mask = 1L << (count - 1);
        for (int i = 0; i < count; i++)
        {
            result += ReadBit() ? mask : 0L;
            mask >>= 1;
        }

        return result;
    }

    private bool IsBitSet()
    {
        return BitUtilities.AnyBitSet(currentByte, this.GetMask());
    }

    private static long BuildMask(int shift, int width, bool msbFirst)
    {
        // With width 8 and msbFirst, the mask starts at 0x80 and moves right once per shift, so
        // shift 2 gives 0x20. Otherwise it starts at 1 and moves left, so shift 2 gives 0x04.
        long mask = msbFirst ? (1 << (width - 1)) : 1;
        for (int i = 0; i < shift; i++)
        {
            mask = msbFirst ? (mask >> 1) : (mask << 1);
        }

        return mask;
    }

    private byte GetMask()
    {
        return (byte)BuildMask(bitPosition, BitsPerByte, msbFirst);
    }
}
