using System.IO;
using System.Text;

// A slice of a byte array (array, offset, length) as PagedBuffer, TextDecoding, CharScanner and DateHeaderCodec use it.
// The top four bits of the stored length carry the segment's flags (PagedBuffer.AllFlags; FlagBit28/FlagBit29).
internal struct ByteSegment
{
    private const uint FlagMask = 0xf0000000U;

    // Date header pieces DateHeaderCodec.WriteDateHeader writes: name, value for an unset date, line end.
    internal static readonly byte[] xke = Encoding.ASCII.GetBytes("Date: ");
    internal static readonly byte[] xkm = Encoding.ASCII.GetBytes("Mon, 1 Jan 0001 00:00:00 +0000");
    internal static readonly byte[] xju = Encoding.ASCII.GetBytes("\r\n");

    private byte[] data;
    private int offset;
    private uint length;

    internal ByteSegment(byte[] data, int offset, uint lengthAndFlags)
    {
        this.data = data;
        this.offset = offset;
        this.length = lengthAndFlags;
    }

    internal ByteSegment(byte[] data, int offset, int length)
        : this(data, offset, (uint)length)
    {
    }

    internal ByteSegment(byte[] data, int offset, int length, uint flags)
        : this(data, offset, (uint)length | flags)
    {
    }

    internal ByteSegment(string text)
        : this(Encoding.ASCII.GetBytes(text), 0, text.Length)
    {
    }

    /// <summary>An empty segment.</summary>
    internal static ByteSegment xld()
    {
        return new ByteSegment();
    }

    /// <summary>A copy of the segment.</summary>
    internal static ByteSegment xld(ByteSegment that)
    {
        return new ByteSegment(that.data, that.offset, that.length);
    }

    internal byte[] xlg()
    {
        return data;
    }

    internal int xlf()
    {
        return offset;
    }

    /// <summary>Length with the flag bits.</summary>
    internal uint xli()
    {
        return length;
    }

    internal uint xlh()
    {
        return length & FlagMask;
    }

    internal int xle()
    {
        return (int)(length & ~FlagMask);
    }

    /// <summary>Joins the next segment to this one when it follows it in the same array with the same flags.</summary>
    internal bool xle(ByteSegment next)
    {
        if (data == null || data != next.data || offset + xle() != next.offset || xlh() != next.xlh())
        {
            return false;
        }
        length += (uint)next.xle();
        return true;
    }

    /// <summary>Copies the bytes into target at position; returns the count.</summary>
    internal int xld(byte[] target, int position)
    {
        int count = xle();
        if (count > 0)
        {
            System.Buffer.BlockCopy(data, offset, target, position, count);
        }
        return count;
    }

    internal void xld(Stream stream)
    {
        if (xle() > 0)
        {
            stream.Write(data, offset, xle());
        }
    }
}
