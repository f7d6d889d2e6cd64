/// <summary>
/// Reads and writes values bit by bit over an in-memory stream, most significant bit first. The
/// position is split into the stream's byte position plus bitOffset, the bit within the current
/// byte. The stream is kept on the byte that holds the next bit, so reads and writes step back one
/// byte whenever they stop mid-byte. totalBits starts at the buffer length for the byte-array
/// constructor and grows to the furthest bit written. Seeking from the end is measured from
/// totalBits.
/// </summary>
internal class ByteStream : System.IDisposable
{
    private const int BitsPerByte = 8;
    private bool disposed;
    private System.IO.Stream stream;
    private int bitOffset;
    private int totalBits;

    public ByteStream()
    {
        stream = new System.IO.MemoryStream();
    }

    public ByteStream(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new System.ArgumentNullException("buffer");
        }
        // A MemoryStream over an existing array cannot grow, so writing past the end of that
        // buffer fails in WriteBit.
        stream = new System.IO.MemoryStream(buffer);
        totalBits = GetLengthInBits();
    }

    public void Dispose()
    {
        ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    protected virtual void ReleaseResources(bool disposing)
    {
        // The disposed flag makes repeated calls do nothing.
        if (!disposed)
        {
            if (disposing)
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
            stream = null;
            disposed = true;
        }
    }

    public int GetTotalBits()
    {
        return totalBits;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.IO.Stream GetBaseStream()
    {
        return stream;
    }

    public virtual int ReadBits(int count)
    {
        // The bound is the stream's length in bits, not totalBits.
        if (GetBitPosition() + count > GetLengthInBits())
        {
            throw new System.ArgumentOutOfRangeException("length");
        }
        return ReadBitsCore(count);
    }

    public int WriteBits(int value, int count)
    {
        if (count == 0)
        {
            return 0;
        }
        if (count > 32)
        {
            throw new System.ArgumentOutOfRangeException("value");
        }
        int num = 0;
        while (num < count)
        {
            // Shifting left by 32 - (count - num) puts bit (count - num - 1) of value at the top,
            // and the unsigned shift right by 31 brings it down, so the low count bits go out
            // highest first; value 5 with count 3 writes 1, 0, 1.
            byte bit = (byte)((uint)(value << 32 - (count - num)) >> 31);
            // WriteBit as shown always returns true, so a full call returns count.
            if (!WriteBit(bit))
            {
                return num;
            }
            num++;
        }
        return count;
    }

    public void Seek(int offset, System.IO.SeekOrigin origin)
    {
        System.IO.SeekOrigin seekOrigin = origin;
        switch (seekOrigin)
        {
            case System.IO.SeekOrigin.Current:
                SeekFromCurrent(offset);
                break;
            // Unknown origins are ignored.
            default:
                return;
            case System.IO.SeekOrigin.Begin:
                // Only negative positions are rejected here; there is no upper bound.
                SetBitPosition(offset);
                break;
            case System.IO.SeekOrigin.End:
                // End means totalBits, the furthest bit written, not the stream length.
                SetBitPosition(GetTotalBits() + offset);
                break;
        }
    }

    public int GetBitPosition()
    {
        return (int)stream.Position * 8 + bitOffset;
    }

    private int GetLengthInBits()
    {
        return (int)stream.Length * 8;
    }

    private int ReadBitsCore(int count)
    {
        if (count < 0 || count > 32)
        {
            throw new System.ArgumentOutOfRangeException("value");
        }
        if (count == 0)
        {
            return 0;
        }

        int bitsRead = 0;
        int result = 0;
        byte[] array = new byte[1];
        // Whole bytes are read, starting at the byte holding bitOffset, until at least count bits
        // lie past bitOffset; bitOffset 3 with count 7 reads two bytes, since 16 - 3 = 13 is at
        // least 7.
        while (bitsRead == 0 || bitsRead - bitOffset < count)
        {
            stream.Read(array, 0, 1);
            result <<= 8;
            result += array[0];
            bitsRead += 8;
        }

        // Continuing that example, the new offset is 2 and the 16-bit result is shifted right by 6
        // to drop the unread tail. The stream steps back to the second byte because it is only
        // partly used, and the mask removes the 3 bits that came before the old offset.
        bitOffset = (bitOffset + count) % 8;
        if (bitOffset != 0)
        {
            result >>= 8 - bitOffset;
            stream.Seek(-1L, System.IO.SeekOrigin.Current);
        }

        if (count < 32)
        {
            int mask = (1 << count) - 1;
            result &= mask;
        }
        return result;
    }

    private bool WriteBit(byte bit)
    {
        // At the end, a fresh byte is appended with the bit in its top position, and the stream
        // steps back onto it.
        if (stream.Position == stream.Length)
        {
            byte[] buffer = new byte[1]
            {
            (byte)(bit << 7)
            };
            stream.Write(buffer, 0, 1);
            stream.Seek(-1L, System.IO.SeekOrigin.Current);
        }
        else
        {
            byte[] array = new byte[1];
            stream.Read(array, 0, 1);
            stream.Seek(-1L, System.IO.SeekOrigin.Current);
            // Bits are merged with OR at shift 7 - bitOffset, so a 1 already in the byte stays 1
            // whatever bit is written.
            int num = (8 - bitOffset - 1) % 8;
            byte b = (byte)(bit << num);
            array[0] = (byte)(array[0] | b);
            stream.Write(array, 0, 1);
            stream.Seek(-1L, System.IO.SeekOrigin.Current);
        }

        // Advancing one bit goes through SeekFromCurrent, which moves on to the next byte after
        // bit 7.
        Seek(1, System.IO.SeekOrigin.Current);
        int position = GetBitPosition();
        if (position > totalBits)
        {
            totalBits = position;
        }
        return true;
    }

    private void SetBitPosition(int position)
    {
        if (position >= 0)
        {
            // Position 19 seeks to byte 2 with bitOffset 3.
            int num = position / 8;
            stream.Seek(num, System.IO.SeekOrigin.Begin);
            int num2 = position - num * 8;
            bitOffset = num2;
            return;
        }
        throw new System.ArgumentOutOfRangeException("value");
    }

    private void SeekFromCurrent(int offset)
    {
        int num = GetBitPosition() + offset;
        if (num >= 0)
        {
            if (num <= GetLengthInBits())
            {
                SetBitPosition(num);
                return;
            }
            throw new System.ArgumentOutOfRangeException("value");
        }
        throw new System.ArgumentOutOfRangeException("value");
    }
}
