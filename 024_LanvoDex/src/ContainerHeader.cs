using System;
using System.IO;


internal class ContainerHeader
{
    internal uint Signature;

    internal uint BlockSize;

    internal uint Format;

    internal uint Reserved;

    internal byte[] Guid = new byte[10];

    internal byte ByteOrder;

    internal byte Flags;

    internal uint Timestamp;

    internal ushort HeaderSize;

    internal ushort Alignment;

    internal uint[] Slots = new uint[4];

    internal uint Checksum;

    internal uint[] Pairs = new uint[2];

    internal ushort ColumnCount;

    internal ushort ColumnDataLength;

    internal byte[] ColumnData;

    internal ushort Padding;

    internal ushort NameLength;

    internal byte[] NameBytes;

    internal ushort Index;

    internal ushort IndexLength;

    internal byte[] IndexBytes;

    internal ushort Extra;

    internal ushort ExtraLength;

    internal byte[] ExtraBytes;

    internal ushort Tail;

    internal ushort TailLength;

    internal byte[] TailBytes;

    internal uint RangeStart;

    internal uint RangeEnd;

    internal ushort Kind;

    internal ushort BlobLength;

    internal byte[] BlobBytes;

    internal uint Limit;

    internal uint DataLength;

    internal byte[] DataBytes;

    internal byte[] Body;

    internal uint[] Keys = new uint[4];

    /// <summary>
    /// Reads the header in stream order. The field order here differs from the declaration order:
    /// Pairs comes before Checksum, and Keys follows Checksum.
    /// </summary>
    internal void Read(BinaryReader reader)
    {
        Signature = reader.ReadUInt32();
        BlockSize = reader.ReadUInt32();
        Format = reader.ReadUInt32();
        Reserved = reader.ReadUInt32();
        Guid = reader.ReadBytes(10);
        ByteOrder = reader.ReadByte();
        Flags = reader.ReadByte();
        Timestamp = reader.ReadUInt32();
        HeaderSize = reader.ReadUInt16();
        Alignment = reader.ReadUInt16();
        for (int i = 0; i < 4; i++)
        {
            Slots[i] = reader.ReadUInt32();
        }
        for (int k = 0; k < 2; k++)
        {
            Pairs[k] = reader.ReadUInt32();
        }
        Checksum = reader.ReadUInt32();
        for (int j = 0; j < 4; j++)
        {
            Keys[j] = reader.ReadUInt32();
        }
        ColumnCount = reader.ReadUInt16();
        ColumnDataLength = reader.ReadUInt16();
        // Each length-prefixed block reads exactly the count read just before it. A short stream
        // gives a shorter array, not an exception.
        ColumnData = reader.ReadBytes(Convert.ToInt32(ColumnDataLength.ToString()));
        Padding = reader.ReadUInt16();
        NameLength = reader.ReadUInt16();
        NameBytes = reader.ReadBytes(Convert.ToInt32(NameLength.ToString()));
        Index = reader.ReadUInt16();
        IndexLength = reader.ReadUInt16();
        IndexBytes = reader.ReadBytes(Convert.ToInt32(IndexLength.ToString()));
        Extra = reader.ReadUInt16();
        ExtraLength = reader.ReadUInt16();
        ExtraBytes = reader.ReadBytes(Convert.ToInt32(ExtraLength.ToString()));
        // Format 65536 stops the variable part after the Extra block. The Tail fields are then
        // neither read nor reset.
        if (Format != 65536u)
        {
            Tail = reader.ReadUInt16();
        }
        if (Format != 65536u)
        {
            TailLength = reader.ReadUInt16();
            TailBytes = reader.ReadBytes(Convert.ToInt32(TailLength.ToString()));
        }
        // Formats 65536 and 131073 both skip the range, blob and data fields that follow.
        if (Format != 65536u && Format != 131073u)
        {
            RangeStart = reader.ReadUInt32();
        }
        if (Format != 65536u && Format != 131073u)
        {
            RangeEnd = reader.ReadUInt32();
        }
        if (Format != 65536u && Format != 131073u)
        {
            Kind = reader.ReadUInt16();
        }
        if (Format != 65536u && Format != 131073u)
        {
            BlobLength = reader.ReadUInt16();
            BlobBytes = reader.ReadBytes(Convert.ToInt32(BlobLength.ToString()));
        }
        if (Format != 65536u && Format != 131073u)
        {
            Limit = reader.ReadUInt32();
        }
        if (Format != 65536u && Format != 131073u)
        {
            DataLength = reader.ReadUInt32();
        }
        if (Format != 65536u && Format != 131073u)
        {
            // DataLength is a uint, so a value above int.MaxValue makes Convert.ToInt32 throw
            // OverflowException.
            DataBytes = reader.ReadBytes(Convert.ToInt32(DataLength.ToString()));
        }
        // Body always takes BlockSize bytes, whatever Format is.
        Body = reader.ReadBytes(Convert.ToInt32(BlockSize.ToString()));
    }

    /// <summary>
    /// Writes the fields in the same order Read consumes them, up to TailLength. It writes nothing
    /// from TailBytes onward.
    /// </summary>
    internal void Write(BinaryWriter writer)
    {
        writer.Write(Signature);
        writer.Write(BlockSize);
        writer.Write(Format);
        writer.Write(Reserved);
        writer.Write(Guid);
        writer.Write(ByteOrder);
        writer.Write(Flags);
        writer.Write(Timestamp);
        writer.Write(HeaderSize);
        writer.Write(Alignment);
        uint[] slots = this.Slots;
        int i = 0;
        while (i < slots.Length)
        {
            uint value = slots[i];
            writer.Write(value);
            i++;
        }
        uint[] pairs = this.Pairs;
        int j = 0;
        while (j < pairs.Length)
        {
            uint value2 = pairs[j];
            writer.Write(value2);
            j++;
        }
        // Checksum is written after Pairs, which matches the order Read uses.
        writer.Write(Checksum);
        uint[] keys = this.Keys;
        int k = 0;
        while (k < keys.Length)
        {
            uint value3 = keys[k];
            writer.Write(value3);
            k++;
        }
        writer.Write(ColumnCount);
        writer.Write(ColumnDataLength);
        // A block is written only when its length is nonzero, so a null array is allowed when the
        // length is zero. A nonzero length assumes the array holds exactly that many bytes.
        if (ColumnDataLength != 0)
        {
            writer.Write(ColumnData);
        }
        writer.Write(Padding);
        writer.Write(NameLength);
        if (NameLength != 0)
        {
            writer.Write(NameBytes);
        }
        writer.Write(Index);
        writer.Write(IndexLength);
        if (IndexLength != 0)
        {
            writer.Write(IndexBytes);
        }
        writer.Write(Extra);
        writer.Write(ExtraLength);
        if (ExtraLength != 0)
        {
            writer.Write(ExtraBytes);
        }
        writer.Write(Tail);
        writer.Write(TailLength);
    }
}
