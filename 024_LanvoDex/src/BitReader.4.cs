/*
 * Reads a stream one bit at a time, caching the current byte and a position from 0 to 7 within it.
 * ReadBit fetches a new byte whenever the position has wrapped back to 0. The msbFirst flag fixes
 * the order of bits within each byte. ReadBits works only in msbFirst mode and packs up to 63 bits
 * into a long, with the first bit read as the most significant.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class BitReader
{
    private const int BitsPerByte = 8;
    private readonly BinaryReader reader;
    private readonly bool msbFirst;
    private byte currentByte;
    private int bitPosition;

    public BitReader(Stream stream, bool msbFirst)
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
            // BinaryReader.ReadByte throws EndOfStreamException once the stream is exhausted, so
            // reading past the end fails here.
            currentByte = reader.ReadByte();
        }
        bool bit = IsCurrentBitSet();
        bitPosition++;
        if (bitPosition == BitsPerByte)
        {
            bitPosition = 0;
        }
        return bit;
    }

    public long ReadBits(int count)
    {
        if (!msbFirst)
        {
            throw new NotSupportedException(PdfNamedAction.b("", 10));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10));
        }
        if (count > 63)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10));
        }
        if (count == 0)
        {
            return 0L;
        }
        long result = 0L;
        // The first bit read lands in the highest requested position. For example, count 3 with
        // bits 1, 0, 1 adds masks 4 and 1, giving 5.
        long mask = 1L << (count - 1);
        for (int i = 0; i < count; i++)
        {
            result = result + (ReadBit() ? mask : 0L);
            mask >>= 1;
        }
        return result;
    }

    private bool IsCurrentBitSet()
    {
        return BitHelper.yni(currentByte, CurrentMask());
    }

    private static long CreateMask(int position, int width, bool msbFirst)
    {
        // With width 8 the MSB-first mask starts at 0x80 and shifts right, so position 3 gives
        // 0x10. LSB-first starts at 1 and shifts left, so position 3 gives 0x08.
        long mask = msbFirst ? 1 << (width - 1) : 1;
        for (int i = 0; i < position; i++)
        {
            mask = msbFirst ? mask >> 1 : mask << 1;
        }
        return mask;
    }

    private byte CurrentMask()
    {
        return (byte)CreateMask(bitPosition, BitsPerByte, msbFirst);
    }
}
