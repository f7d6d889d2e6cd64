using System;
using System.IO;

/// <summary>
/// Stores a fixed 14-byte header whose on-stream order comes from Read and Write, not from the
/// order the fields are declared: 2 + 4 + 2 + 2 + 4 = 14 bytes, matching HeaderSize.
/// </summary>
internal class BitmapHeader
{
    public const int HeaderSize = 14;

    internal uint DataOffset;

    internal ushort Reserved1;

    internal ushort Reserved2;

    internal uint FileSize;

    internal ushort Signature = 19778;

    internal BitmapHeader()
    {
    }

    /// <summary>
    /// Reads fields in stream order, so Write must keep exactly the same sequence or files written
    /// here will not read back.
    /// </summary>
    internal void Read(BinaryReader reader)
    {
        this.Signature = reader.ReadUInt16();
        this.FileSize = reader.ReadUInt32();
        this.Reserved1 = reader.ReadUInt16();
        this.Reserved2 = reader.ReadUInt16();
        this.DataOffset = reader.ReadUInt32();
    }

    internal void Write(BinaryWriter writer)
    {
        // The casts to signed types keep the bit pattern, so an unsigned value above the signed
        // range still writes the same bytes.
        writer.Write((short)this.Signature);
        writer.Write((int)this.FileSize);
        writer.Write((short)this.Reserved1);
        writer.Write((short)this.Reserved2);
        writer.Write((int)this.DataOffset);
    }
}
internal class IntRange
{
    public int Start()
    {
        return this.start;
    }

    public int End()
    {
        return this.end;
    }

    private readonly int start;

    private readonly int end;

    public IntRange(int start, int end)
    {
        this.end = end;
        this.start = start;
    }

    public bool Equals(IntRange other)
    {
        if (object.ReferenceEquals(null, other))
        {
            return false;
        }
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        if (other.end != this.end)
        {
            return false;
        }
        return other.start == this.start;
    }

    public override bool Equals(object obj)
    {
        if (object.ReferenceEquals(null, obj))
        {
            return false;
        }
        if (object.ReferenceEquals(this, obj))
        {
            return true;
        }
        // Requires the exact runtime type, so an instance of a derived class never equals an
        // IntRange.
        if (obj.GetType() != typeof(IntRange))
        {
            return false;
        }
        return this.Equals((IntRange)obj);
    }

    public override int GetHashCode()
    {
        // Combines both bounds so equal ranges hash alike; for start 2 and end 5, 5 * 397 = 1985,
        // and 1985 ^ 2 = 1987.
        return this.end * 397 ^ this.start;
    }
}
internal class Segment2
{
    internal byte SecondByte;

    internal byte FirstByte;

    internal byte[] Data;

    /// <summary>
    /// Reads two single bytes and then dataLength data bytes, which is dataLength + 2 bytes in
    /// total, and then skips any extra space; with dataLength 4 and totalLength 10, it reads 6
    /// bytes and advances Position by 4.
    /// </summary>
    internal static Segment2 Read(BinaryInput input, int dataLength, int totalLength)
    {
        int a = 1;
        // Rejects a slot too small for the two leading bytes plus the data.
        if (totalLength < GetTotalLength(dataLength))
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("\u0002", a));
        }
        Segment2 segment = new Segment2();
        segment.FirstByte = (byte)input.abru();
        segment.SecondByte = (byte)input.abru();
        segment.Data = input.abrq(dataLength);
        input.abrm().Position += totalLength - GetTotalLength(dataLength);
        return segment;
    }

    internal void Write(ByteWriter writer, int totalLength)
    {
        int a = 18;
        if (totalLength < GetTotalLength(this.Data.Length))
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("\u0011", a));
        }
        writer.abrh(this.FirstByte);
        writer.abrh(this.SecondByte);
        writer.abrh(this.Data);
        // Moves the position past the rest of the slot so the next item starts at totalLength,
        // mirroring Read.
        writer.abrh().Position += totalLength - this.TotalLength();
    }

    internal static int GetTotalLength(int dataLength)
    {
        return dataLength + 2;
    }

    internal int TotalLength()
    {
        return Segment2.GetTotalLength(this.Data.Length);
    }

    public Segment2()
    {
    }
}
