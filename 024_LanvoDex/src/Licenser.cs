/*
 * Reads and writes values bit by bit, most significant bit first, over an in-memory byte stream.
 * Every access goes through an absolute bit position made of the stream's byte position and a bit
 * offset within that byte. Writes OR each bit into the current byte, or append a byte at the end,
 * then advance one bit. BlockHeader is a plain record of four unsigned fields and an entry array.
 */
using System;
using System.Linq;
using System.IO;
using LanvoDex.Actions;

internal class IExtraParams : IDisposable
{
    private const int BITS_PER_BYTE = 8;
    bool disposed;
    Stream data;
    /// <summary>
    /// Bit offset, from 0 to 7, inside the byte at data.Position, counted from the most significant
    /// bit.
    /// </summary>
    int bitPoint = 0;
    /// <summary>
    /// Bits in use: the full byte count times 8 for a wrapped array, or the furthest bit position a
    /// write has reached.
    /// </summary>
    int bitLength;
    public IExtraParams()
    {
        this.data = new MemoryStream();
        return;
    }
    public IExtraParams(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 16));
        }
        this.data = new MemoryStream(bytes);
        this.bitLength = length();
    }
    public void Dispose()
    {
        //dispose managed resources
        Dispose4(true);
        //take yourself off the Finalization queue 
        //to prevent finalization code for this object
        //from executing a second time.
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// The disposed flag makes repeated calls do nothing; the stream is released only when called
    /// with true.
    /// </summary>
    protected virtual void Dispose4(
        bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                // Dispose managed resources.
                if (this.data != null)
                {
                    this.data.Dispose();
                }
            }
            this.data = null;
            this.disposed = true;
        }
    }
    public int GetTotalBits()
    {
        return bitLength;
    }
    public Stream BaseStream
    {
        get
        {
            return data;
        }
    }
    /// <summary>
    /// Fails before reading if the request would run past the stream's length in bits, which counts
    /// whole bytes.
    /// </summary>
    public virtual int ReadBits(int bitOffset)
    {
        if (GetBitPosition() + bitOffset > this.length())
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", 5));
        }
        return skip(bitOffset);
    }
    /// <summary>
    /// Writes the low count bits of value, highest first; count 0 writes nothing and returns 0.
    /// </summary>
    public int WriteBits(int value, int count)
    {
        byte bit;
        if (count == 0)
        {
            return 0;
        }
        if (count > 32)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", 6));
        }
        for (int m_index = 0; m_index < count; m_index++)
        {
            // Isolates bit count-1-m_index: for value 5 and count 3, m_index 0 shifts left by 29,
            // then right by 31, giving 1.
            bit = (byte)((uint)(value << (32 - (count - m_index))) >> 31);
            if (!isCapacity(bit))
            {
                return m_index;
            }
        }
        return count;
    }
    /// <summary>
    /// All offsets here are in bits; End is measured from bitLength, not from the stream length.
    /// </summary>
    public void Seek(int offset, SeekOrigin origin)
    {
        switch (origin)
        {
            case SeekOrigin.Begin:
                seek(offset);
                break;
            case SeekOrigin.Current:
                Skip(offset);
                break;
            case SeekOrigin.End:
                seek(GetTotalBits() + offset);
                break;
        }
    }
    public int GetBitPosition()
    {
        return (int)data.Position * BITS_PER_BYTE + bitPoint;
    }
    private int length()
    {
        return (int)data.Length * BITS_PER_BYTE;
    }
    /// <summary>
    /// Reads whole bytes into an accumulator until they cover the bits wanted past bitPoint, then
    /// shifts and masks.
    /// </summary>
    private int skip(int bits)
    {
        if (bits < 0 || bits > 32)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", 17));
        }
        if (bits == 0)
        {
            return 0;
        }
        int readBits = 0;
        int readData = 0;
        byte[] buffer = new byte[1];
        // From bitPoint 3, reading 7 bits needs two bytes, because 8-3=5 is less than 7 but
        // 16-3=13 is not.
        while (readBits == 0 || readBits - bitPoint < bits)
        {
            data.Read(buffer, 0, 1);
            readData <<= 8;
            readData += buffer[0];
            readBits += BITS_PER_BYTE;
        }
        // Continuing that case, bitPoint becomes (3+7)%8=2, so the value is shifted right by 6 and
        // the second byte is re-read next time.
        bitPoint = (bitPoint + bits) % BITS_PER_BYTE;
        if (bitPoint != 0)
        {
            readData = readData >> (BITS_PER_BYTE - bitPoint);
            data.Seek(-1, SeekOrigin.Current);
        }
        if (bits < 32)
        {
            // With 32 bits the shift would wrap, so the mask is applied only below 32.
            readData &= (1 << bits) - 1;
        }
        return readData;
    }
    private bool isCapacity(byte value)
    {
        if (data.Position == data.Length)
        {
            byte[] bytes = new byte[] { (byte)(value << 7) };
            data.Write(bytes, 0, 1);
            data.Seek(-1, SeekOrigin.Current);
        }
        else
        {
            byte[] bits = new byte[1];
            data.Read(bits, 0, 1);
            data.Seek(-1, SeekOrigin.Current);
            // Places the bit at its offset from the top, so bitPoint 1 shifts it left by 6.
            int a = (BITS_PER_BYTE - bitPoint - 1) % BITS_PER_BYTE;
            byte b = (byte)(value << a);
            bits[0] |= b;
            data.Write(bits, 0, 1);
            data.Seek(-1, SeekOrigin.Current);
        }
        // Moves one bit forward; the Skip bound check accepts this because the byte was just
        // written.
        Seek(1, SeekOrigin.Current);
        int position = GetBitPosition();
        if (position > bitLength)
        {
            bitLength = position;
        }
        return true;
    }
    /// <summary>
    /// Splits an absolute bit index into a byte seek and a bit offset, e.g. 19 becomes byte 2, bit
    /// 3.
    /// </summary>
    private void seek(int index)
    {
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", 18));
        }
        int a = index / 8;
        this.data.Seek(a, SeekOrigin.Begin);
        int b = index - a * 8;
        this.bitPoint = b;
    }
    private void Skip(int index)
    {
        var idx = GetBitPosition() + index;
        if (idx < 0 || idx > length())
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", 4));
        }
        seek(idx);
    }
}
internal class BlockHeader
{
    public UInt32 Id;
    public UInt32 Offset;
    public UInt32 Size;
    public UInt32 Checksum;
    public BlockEntry[] Entries;
    public BlockHeader()
    {
        Id = Offset = Size = Checksum = 0;
    }
}
