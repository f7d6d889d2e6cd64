/*
 * Provides a bit-addressed reader and writer over a MemoryStream, with bits taken most significant
 * first. The position is the stream's byte position times 8 plus bitOffset (0 to 7), so every
 * read, write and seek keeps the stream on the byte that holds the next bit. totalBits starts as
 * the full length for supplied data, grows as bits are written, and is the base for seeks from
 * End.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ObjectPreview : IDisposable {
    private const int BitsPerByte = 8;
    private bool disposed;
    private Stream stream;
    private int bitOffset;
    private int totalBits;

    public ObjectPreview () {
        stream = new MemoryStream ();
    }

    public ObjectPreview (byte[] data) {
        if (data == null)
            throw new ArgumentNullException (PdfNamedAction.DecryptString ("", 2));
        stream = new MemoryStream (data);
        totalBits = GetLengthInBits ();
    }

    public void Dispose () {
        ReleaseResources (true);
        GC.SuppressFinalize (this);
    }

    protected virtual void ReleaseResources (bool disposing) {
        if (disposed)
            return;
        if (disposing && stream != null)
            stream.Dispose ();
        stream = null;
        disposed = true;
    }

    public int GetTotalBits () {
        return totalBits;
    }

    public Stream BaseStream () {
        return stream;
    }

    /// <summary>
    /// Rejects reads that would run past the last bit of the stream.
    /// </summary>
    public virtual int ReadBitsChecked (int count) {
        if (GetBitPosition () + count > GetLengthInBits ())
            throw new ArgumentOutOfRangeException (PdfNamedAction.DecryptString ("", 12));
        return ReadBits (count);
    }

    /// <summary>
    /// Writes the low count bits of value, highest first. Shifting left by 32 - (count - written)
    /// and then right by 31 isolates one bit. For example, value 5 with count 3 writes 1, 0, 1.
    /// </summary>
    public int WriteBits (int value, int count) {
        if (count == 0)
            return 0;
        if (count > 32)
            throw new ArgumentOutOfRangeException (PdfNamedAction.DecryptString ("", 3));
        for (int written = 0; written < count; written++) {
            byte bit = (byte)((uint)(value << 32 - (count - written)) >> 31);
            if (!WriteBit (bit))
                return written;
        }
        return count;
    }

    public void Seek (int offset, SeekOrigin origin) {
        switch (origin) {
        case SeekOrigin.Current:
            SeekRelative (offset);
            return;
        case SeekOrigin.Begin:
            SeekAbsolute (offset);
            return;
        case SeekOrigin.End:
            SeekAbsolute (GetTotalBits () + offset);
            return;
        default:
            return;
        }
    }

    public int GetBitPosition () {
        return (int)stream.Position * 8 + bitOffset;
    }

    private int GetLengthInBits () {
        return (int)stream.Length * 8;
    }

    /// <summary>
    /// Whole bytes are read until they cover bitOffset + count bits. The extra low bits are then
    /// shifted away. For example, with bitOffset 3 and count 7, two bytes are read, the result is
    /// shifted right by 6, the new bitOffset is 2 and the stream steps back one byte. The last byte
    /// is read again if it was only partly used.
    /// </summary>
    private int ReadBits (int count) {
        if (count < 0 || count > 32)
            throw new ArgumentOutOfRangeException (PdfNamedAction.DecryptString ("", 6));
        if (count == 0)
            return 0;

        int bitsRead = 0;
        int result = 0;
        byte[] buffer = new byte[1];
        while (bitsRead == 0 || bitsRead - bitOffset < count) {
            stream.Read (buffer, 0, 1);
            result <<= 8;
            result += buffer[0];
            bitsRead += 8;
        }

        bitOffset = (bitOffset + count) % 8;
        if (bitOffset != 0) {
            result >>= 8 - bitOffset;
            stream.Seek (-1L, SeekOrigin.Current);
        }

        if (count < 32)
            result &= (1 << count) - 1;
        return result;
    }

    /// <summary>
    /// At the end of the stream a new byte is appended with the bit at the top. Otherwise the bit
    /// is ORed into the current byte at position 7 - bitOffset, so writing 0 leaves an existing 1
    /// in place.
    /// </summary>
    private bool WriteBit (byte bit) {
        if (stream.Position == stream.Length) {
            byte[] data = new byte[] { (byte)(bit << 7) };
            stream.Write (data, 0, 1);
            stream.Seek (-1L, SeekOrigin.Current);
        } else {
            byte[] data = new byte[1];
            stream.Read (data, 0, 1);
            stream.Seek (-1L, SeekOrigin.Current);
            int shift = (8 - bitOffset - 1) % 8;
            byte mask = (byte)(bit << shift);
            data[0] |= mask;
            stream.Write (data, 0, 1);
            stream.Seek (-1L, SeekOrigin.Current);
        }

        Seek (1, SeekOrigin.Current);
        int position = GetBitPosition ();
        if (position > totalBits)
            totalBits = position;
        return true;
    }

    /// <summary>
    /// There is no upper bound check here. SeekRelative checks the target against the stream length
    /// before calling this.
    /// </summary>
    private void SeekAbsolute (int bitPosition) {
        if (bitPosition < 0)
            throw new ArgumentOutOfRangeException (PdfNamedAction.DecryptString ("", 16));
        int bytePosition = bitPosition / 8;
        stream.Seek (bytePosition, SeekOrigin.Begin);
        bitOffset = bitPosition - bytePosition * 8;
    }

    private void SeekRelative (int offset) {
        int target = GetBitPosition () + offset;
        if (target < 0 || target > GetLengthInBits ())
            throw new ArgumentOutOfRangeException (PdfNamedAction.DecryptString ("", 14));
        SeekAbsolute (target);
    }
}
