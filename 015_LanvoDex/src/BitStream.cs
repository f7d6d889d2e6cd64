/*
 * Treats a MemoryStream as a sequence of bits, where the position is the byte position times eight
 * plus bitOffset. Reads gather whole bytes and then step back one byte when they end partway
 * through one. Writes OR one bit at a time into the current byte, or append a byte at the end, and
 * then advance one bit. totalBits comes from the array length in the array constructor, starts at
 * zero otherwise, and grows as writes pass it.
 */
using LanvoDex.Actions;
using System;
using System.IO;

internal class BitStream : IDisposable
{
    private const int BitsPerByte = 8;
    private bool disposed;
    private Stream stream;
    /// <summary>
    /// Bit index inside the current byte, 0 to 7, where 0 is the most significant bit.
    /// </summary>
    private int bitOffset;
    /// <summary>
    /// Used as the base for SeekOrigin.End.
    /// </summary>
    private int totalBits;

    public BitStream()
    {
        stream = new MemoryStream();
    }

    public BitStream(byte[] data)
    {
        int key = 16;
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        stream = new MemoryStream(data);
        totalBits = GetLengthInBits();
    }

    public void Dispose()
    {
        Dispose2(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs once because of the disposed guard; afterwards stream is null, so members that touch it
    /// throw NullReferenceException.
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        if (disposing && stream != null)
        {
            stream.Dispose();
        }

        stream = null;
        disposed = true;
    }

    public int GetTotalBits()
    {
        return totalBits;
    }

    public Stream BaseStream
    {
        get { return stream; }
    }

    public virtual int ReadBits(int count)
    {
        int key = 10;
        // The limit is the stream's byte length in bits, not totalBits.
        if (GetBitPosition() + count > GetLengthInBits())
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", key));
        }

        return ReadBitsInternal(count);
    }

    /// <summary>
    /// Writes the low count bits of value to the stream, most significant first, starting at the
    /// current bit position.
    /// </summary>
    public int ReadBitField(int value, int count)
    {
        int key = 18;
        if (count == 0)
        {
            return 0;
        }

        if (count > 32)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", key));
        }

        int written = 0;
        while (written < count)
        {
            // Shifting left by 32-(count-written) moves the wanted bit to bit 31, then >>31 and &1
            // isolate it; for value 5 and count 3 this yields 1, 0, 1.
            byte bit = (byte)(value << 32 - (count - written) >> 31 & 1);
            if (!WriteBit(bit))
            {
                return written;
            }

            written++;
        }

        return count;
    }

    /// <summary>
    /// Current is range-checked against the byte length, while Begin and End only reject negative
    /// targets; End is measured from totalBits.
    /// </summary>
    public void Seek(int offset, SeekOrigin origin)
    {
        switch (origin)
        {
            case SeekOrigin.Current:
                MoveBitPosition(offset);
                return;
            case SeekOrigin.Begin:
                SetBitPosition(offset);
                return;
            default:
                return;
            case SeekOrigin.End:
                SetBitPosition(GetTotalBits() + offset);
                return;
        }
    }

    public int GetBitPosition()
    {
        return (int)stream.Position * BitsPerByte + bitOffset;
    }

    private int GetLengthInBits()
    {
        return (int)stream.Length * BitsPerByte;
    }

    /// <summary>
    /// Assembles bytes big-endian from the current byte until the bits past bitOffset cover count,
    /// then drops trailing bits and masks. For bitOffset 3 and count 7, two bytes give 16 bits, the
    /// new bitOffset is 2, value is shifted right by 6 and masked with 0x7F, leaving bits 3 to 9.
    /// </summary>
    private int ReadBitsInternal(int count)
    {
        int key = 16;
        if (count < 0 || count > 32)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", key));
        }

        if (count == 0)
        {
            return 0;
        }

        int bitsRead = 0;
        int value = 0;
        byte[] buffer = new byte[1];
        do
        {
            stream.Read(buffer, 0, 1);
            value <<= 8;
            value += buffer[0];
            bitsRead += 8;
        }
        while (bitsRead - bitOffset < count);

        bitOffset = (bitOffset + count) % BitsPerByte;
        // Ending inside a byte leaves the stream on that byte so the next read resumes there; a
        // byte-aligned end stays after the last byte.
        if (bitOffset != 0)
        {
            value >>= BitsPerByte - bitOffset;
            stream.Seek(-1L, SeekOrigin.Current);
        }

        if (count >= 32)
        {
            return value;
        }

        int mask = (1 << count) - 1;
        value &= mask;
        return value;
    }

    /// <summary>
    /// Bits can only be set, never cleared, because existing bytes are ORed; the one-bit advance
    /// goes through MoveBitPosition and its range check.
    /// </summary>
    private bool WriteBit(byte bit)
    {
        if (stream.Position == stream.Length)
        {
            byte[] newByte = new byte[]
            {
                (byte)(bit << 7)
            };
            stream.Write(newByte, 0, 1);
            stream.Seek(-1L, SeekOrigin.Current);
        }
        else
        {
            byte[] buffer = new byte[1];
            stream.Read(buffer, 0, 1);
            stream.Seek(-1L, SeekOrigin.Current);
            // bitOffset 0 gives shift 7 (the top bit) and bitOffset 7 gives shift 0.
            int shift = (BitsPerByte - bitOffset - 1) % BitsPerByte;
            byte shifted = (byte)(bit << shift);
            buffer[0] |= shifted;
            stream.Write(buffer, 0, 1);
            stream.Seek(-1L, SeekOrigin.Current);
        }

        Seek(1, SeekOrigin.Current);
        int position = GetBitPosition();
        if (position > totalBits)
        {
            totalBits = position;
        }

        return true;
    }

    private void SetBitPosition(int position)
    {
        int key = 6;
        if (position < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", key));
        }

        // A bit position of 29 becomes byte 3 with bitOffset 5.
        int byteIndex = position / BitsPerByte;
        stream.Seek(byteIndex, SeekOrigin.Begin);
        int remainder = position - byteIndex * BitsPerByte;
        bitOffset = remainder;
    }

    private void MoveBitPosition(int offset)
    {
        int key = 4;
        int target = GetBitPosition() + offset;
        // A target equal to the length is allowed, which marks the end of the data.
        if (target < 0 || target > GetLengthInBits())
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", key));
        }

        SetBitPosition(target);
    }
}
