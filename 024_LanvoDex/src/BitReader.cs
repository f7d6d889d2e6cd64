/*
 * Reads a stream one bit at a time, fetching a new byte whenever eight bits have been used, and
 * builds multi-bit values from consecutive bits. The bit order within each byte is fixed at
 * construction, either most significant first or least significant first. ReadBits works only in
 * most-significant-first mode.
 */
using System.IO;
using System;

internal class BitReader {
    private const int ByteSize = 8;
    private readonly BinaryReader reader;
    private readonly bool msbFirst;
    private byte currentByte;
    private int bitIndex;
    public BitReader(Stream stream, bool msbFirst) {
        reader = new BinaryReader(stream);
        currentByte = 0;
        bitIndex = 0;
        this.msbFirst = msbFirst;
    }
    public bool ReadBit() {
        if (bitIndex == 0) {
            // BinaryReader.ReadByte throws EndOfStreamException once the stream is exhausted.
            currentByte = reader.ReadByte();
        }
        var bit = IsCurrentBitSet();
        // bitIndex cycles 0 to 7; returning to 0 makes the next call read a new byte.
        bitIndex = (bitIndex + 1) % 8;
        return bit;
    }
    public long ReadBits(int count) {
        if (!msbFirst) {
            throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 9));
        }
        if (count < 0 || count > 63) throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 9));
        if (count == 0) return 0;
        long value = 0;
        // The first bit read becomes the highest bit; for count 3, the mask goes 4, 2, 1.
        long mask = 1L << (count - 1);
        int read = 0;
        while (read < count) {
            if (ReadBit()) value += mask;
            mask >>= 1;
            read++;
        }
        return value;
    }
    private bool IsCurrentBitSet() {
        return Bits.IsSet(currentByte, GetCurrentMask());
    }
    private static long GetMask(int position, int width, bool msbFirst) {
        // In most-significant-first mode with width 8, position 0 gives 0x80 and position 2 gives
        // 0x20.
        long mask = msbFirst ? 1 << (width - 1) : 1;
        int shifted = 0;
        while (shifted < position) {
            mask = msbFirst ? mask >> 1 : mask << 1;
            shifted++;
        }
        return mask;
    }
    private byte GetCurrentMask() {
        return (byte)GetMask(bitIndex, 8, msbFirst);
    }
}
