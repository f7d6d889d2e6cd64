/*
 * Stores a fixed-width array of records as a sized block: a six-byte header (item count, reserved
 * count, item size) followed by count × size payload bytes. Each typed constructor goes through
 * the private constructor, which fixes the counts and width and allocates the payload buffer, then
 * writes its records into that buffer. WriteTo emits the header and the buffer. On the reading
 * side, the size-only constructor is followed by ReadFrom, and then by the Read method that
 * matches the record kind. DecodeFlaggedInt and EncodeFlaggedInt carry a BorderFormat's flag in
 * the sign bit of the stored integer.
 */
using System;
using System.IO;
using WelriTec.Fields;

internal class ArrayDataBlock : SizedDataBlock
{
    private const int HighBitMask = int.MinValue;

    /// <summary>
    /// Number of records in data, taken from the header or from the array passed to a typed
    /// constructor.
    /// </summary>
    private int itemCount;

    /// <summary>
    /// Second header count, kept separate from itemCount; typed constructors set it equal to
    /// itemCount.
    /// </summary>
    private int reservedCount;

    /// <summary>
    /// Width of one record in bytes; it decides how many bytes ReadFrom takes and which branch
    /// ReadIntPairs uses.
    /// </summary>
    private int itemSize;

    /// <summary>
    /// Raw payload of itemCount × itemSize bytes, without the header.
    /// </summary>
    private byte[] data;

    /// <summary>
    /// Used before ReadFrom; until then every field holds its default, so itemCount is 0 and data
    /// is null.
    /// </summary>
    internal ArrayDataBlock(int type, int size): base(type, size)
    {
    }

    /// <summary>
    /// Shared by all typed constructors; the buffer is sized exactly, and MemoryStream over an
    /// existing array cannot grow, so each caller must write exactly count × size bytes.
    /// </summary>
    private ArrayDataBlock(int type, int count, int size): base(type, ComputeSize(count, size))
    {
        this.itemCount = count;
        this.reservedCount = count;
        this.itemSize = size;
        this.data = new byte[this.itemSize * this.itemCount];
    }

    /// <summary>
    /// Block size is the six header bytes plus the payload, e.g. three 8-byte table entries give 6
    /// + 24 = 30.
    /// </summary>
    private static int ComputeSize(int count, int size)
    {
        return 6 + count * size;
    }

    /// <summary>
    /// Each entry takes 8 bytes: the converted Id followed by Value; ReadTableEntries applies
    /// ValueConverter.Convert on the way back.
    /// </summary>
    internal ArrayDataBlock(int type, TableEntry[] entries): this(type, entries.Length, 8)
    {
        using (MemoryStream memoryStream = new MemoryStream(this.data))
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            for (int i = 0; i < entries.Length; i++)
            {
                binaryWriter.Write(ValueConverter.Convert(entries[i].Id));
                binaryWriter.Write(entries[i].Value);
            }
        }
    }

    /// <summary>
    /// Three 4-byte ints per record (Width, Height, Depth), matching ReadTripleRecords.
    /// </summary>
    internal ArrayDataBlock(int type, Dimensions[] array): this(type, array.Length, 12)
    {
        using (MemoryStream memoryStream = new MemoryStream(this.data))
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            for (int i = 0; i < array.Length; i++)
            {
                binaryWriter.Write(array[i].Width);
                binaryWriter.Write(array[i].Height);
                binaryWriter.Write(array[i].Depth);
            }
        }
    }

    /// <summary>
    /// Each coordinate is stored through DecodeFlaggedInt, so a flagged small value arrives with
    /// its sign bit set; ReadIntPairs reverses this for 8-byte items.
    /// </summary>
    internal ArrayDataBlock(int type, CoordinatePair[] array)
        : this(type, array.Length, 8)
    {
        using (MemoryStream memoryStream = new MemoryStream(this.data))
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            for (int i = 0; i < array.Length; i++)
            {
                binaryWriter.Write(DecodeFlaggedInt(array[i].GetX()));
                binaryWriter.Write(DecodeFlaggedInt(array[i].GetY()));
            }
        }
    }

    /// <summary>
    /// Packs each command into 8 bytes: operation and flags as single bytes, then three 16-bit
    /// parameters, which are cut to short.
    /// </summary>
    internal ArrayDataBlock(int type, DrawingCommand[] array)
        : this(type, array.Length, 8)
    {
        using (MemoryStream memoryStream = new MemoryStream(this.data))
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            for (int i = 0; i < array.Length; i++)
            {
                binaryWriter.Write((byte)array[i].Operation);
                binaryWriter.Write((byte)array[i].Flags);
                binaryWriter.Write((short)array[i].Param1);
                binaryWriter.Write((short)array[i].Param2);
                binaryWriter.Write((short)array[i].Param3);
            }
        }
    }

    /// <summary>
    /// Record layout is nine 4-byte values: the computed flag word, two arrow codes and six format
    /// values, in the order ReadFlagRecords reads them back.
    /// </summary>
    internal ArrayDataBlock(int type, ShapeFlags[] flags): this(type, flags.Length, 36)
    {
        using (MemoryStream memoryStream = new MemoryStream(this.data))
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            for (int i = 0; i < flags.Length; i++)
            {
                binaryWriter.Write(flags[i].ComputeFlags());
                binaryWriter.Write(flags[i].startArrow.ToCode());
                binaryWriter.Write(flags[i].endArrow.ToCode());
                binaryWriter.Write(flags[i].hasShadow.GetValue());
                binaryWriter.Write(flags[i].hasGlow.GetValue());
                binaryWriter.Write(flags[i].hasReflection.GetValue());
                binaryWriter.Write(flags[i].hasSoftEdges.GetValue());
                binaryWriter.Write(flags[i].hasBevel.GetValue());
                binaryWriter.Write(flags[i].hasOutline.GetValue());
            }
        }
    }

    /// <summary>
    /// Four sides per record in top, left, bottom, right order, each stored through
    /// DecodeFlaggedInt.
    /// </summary>
    internal ArrayDataBlock(int type, BorderSet[] borders): this(type, borders.Length, 16)
    {
        using (MemoryStream memoryStream = new MemoryStream(this.data))
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            for (int i = 0; i < borders.Length; i++)
            {
                BorderSet borderSet = borders[i];
                binaryWriter.Write(DecodeFlaggedInt(borderSet.TopBorder));
                binaryWriter.Write(DecodeFlaggedInt(borderSet.LeftBorder));
                binaryWriter.Write(DecodeFlaggedInt(borderSet.BottomBorder));
                binaryWriter.Write(DecodeFlaggedInt(borderSet.RightBorder));
            }
        }
    }

    internal ArrayDataBlock(int type, int[] values): this(type, values.Length, 4)
    {
        using (MemoryStream input = new MemoryStream(this.data))
        {
            BinaryWriter binaryWriter = new BinaryWriter(input);
            for (int i = 0; i < values.Length; i++)
            {
                binaryWriter.Write(values[i]);
            }
        }
    }

    /// <summary>
    /// Each site is encoded by PathSegmentCodec into one value and truncated to an unsigned 16-bit
    /// code.
    /// </summary>
    internal ArrayDataBlock(int type, ConnectionSite[] sites)
        : this(type, sites.Length, 2)
    {
        using (MemoryStream memoryStream = new MemoryStream(this.data))
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            for (int i = 0; i < sites.Length; i++)
            {
                int value = PathSegmentCodec.EncodeSegment(sites[i]);
                binaryWriter.Write((ushort)value);
            }
        }
    }

    /// <summary>
    /// Parses the header and then reads count × size payload bytes; an empty block returns early
    /// and leaves the fields unset.
    /// </summary>
    internal override void ReadFrom(BinaryReader reader)
    {
        if (this.GetDataSize() == 0)
        {
            return;
        }
        this.itemCount = reader.ReadUInt16();
        this.reservedCount = reader.ReadUInt16();
        this.itemSize = reader.ReadUInt16();
        // Item size 0xFFF0 is read as 4-byte items, keeping the header's item count.
        if (this.itemSize == 0xFFF0)
        {
            this.itemSize = 4;
        }
        else if (this.itemCount * this.itemSize != this.GetDataSize() - 6 || !this.IsSupportedSize(this.itemSize) || this.itemCount == 0 || this.itemSize == 0)
        {
            // On a header that does not fit the block, the stream is rewound and the whole block
            // is read as 4-byte items. Example: data size 20 with count 3 and size 4 gives 12 ≠
            // 14, so itemCount becomes 20 / 4 = 5. Integer division drops any leftover bytes.
            reader.BaseStream.Position = 0L;
            this.itemSize = 4;
            this.itemCount = this.GetDataSize() / this.itemSize;
            this.reservedCount = this.GetDataSize() / this.itemSize;
        }
        this.data = reader.ReadBytes(this.itemCount * this.itemSize);
    }

    /// <summary>
    /// Called from ReadFrom with itemSize as the argument; there it accepts even widths from 2
    /// through 36.
    /// </summary>
    public bool IsSupportedSize(int size)
    {
        if (size >= 2 && this.itemSize <= 36)
        {
            return size % 2 == 0;
        }
        return false;
    }

    /// <summary>
    /// Counts and size are written as 16-bit values, which ReadFrom reads back as unsigned.
    /// </summary>
    internal override void WriteTo(BinaryWriter writer)
    {
        writer.Write((short)this.itemCount);
        writer.Write((short)this.reservedCount);
        writer.Write((short)this.itemSize);
        writer.Write(this.data);
    }

    /// <summary>
    /// Each Read method returns null for an empty block, so callers must check for null rather than
    /// for an empty array.
    /// </summary>
    internal TableEntry[] ReadTableEntries()
    {
        if (this.itemCount == 0)
        {
            return null;
        }
        using (MemoryStream input = new MemoryStream(this.data))
        {
            BinaryReader binaryReader = new BinaryReader(input);
            TableEntry[] array = new TableEntry[this.itemCount];
            for (int i = 0; i < array.Length; i++)
            {
                TableEntry tableEntry = new TableEntry();
                tableEntry.Id = ValueConverter.Convert(binaryReader.ReadInt32());
                tableEntry.Value = binaryReader.ReadInt32();
                array[i] = tableEntry;
            }
            return array;
        }
    }

    internal Dimensions[] ReadTripleRecords()
    {
        if (this.itemCount == 0)
        {
            return null;
        }
        using (MemoryStream input = new MemoryStream(this.data))
        {
            BinaryReader binaryReader = new BinaryReader(input);
            Dimensions[] array = new Dimensions[this.itemCount];
            for (int i = 0; i < array.Length; i++)
            {
                Dimensions dimensions = new Dimensions();
                dimensions.Width = binaryReader.ReadInt32();
                dimensions.Height = binaryReader.ReadInt32();
                dimensions.Depth = binaryReader.ReadInt32();
                array[i] = dimensions;
            }
            return array;
        }
    }

    /// <summary>
    /// The record width selects the layout. 8-byte items are two ints passed through
    /// EncodeFlaggedInt. 4-byte items are two sign-extended shorts taken as they are. Any other
    /// width throws.
    /// </summary>
    internal CoordinatePair[] ReadIntPairs()
    {
        if (this.itemCount == 0)
        {
            return null;
        }
        using (MemoryStream input = new MemoryStream(this.data))
        {
            BinaryReader binaryReader = new BinaryReader(input);
            CoordinatePair[] array = new CoordinatePair[this.itemCount];
            int num = this.itemSize;
            switch (num)
            {
                default:
                    throw new InvalidOperationException($"Incorrect type of border, type id = {num}");
                case 8:
                    {
                        for (int j = 0; j < this.itemCount; j++)
                        {
                            int num2 = binaryReader.ReadInt32();
                            int num3 = binaryReader.ReadInt32();
                            array[j] = new CoordinatePair(EncodeFlaggedInt(num2), EncodeFlaggedInt(num3));
                        }
                        break;
                    }
                case 4:
                    {
                        for (int i = 0; i < this.itemCount; i++)
                        {
                            int borderValue = binaryReader.ReadInt16();
                            int borderValue2 = binaryReader.ReadInt16();
                            array[i] = new CoordinatePair(borderValue, borderValue2);
                        }
                        break;
                    }
            }
            return array;
        }
    }

    /// <summary>
    /// The first int of each record is a bit mask. Bits 0x1 through 0x2000 fill the boolean
    /// properties. Bits 0x80, 0x100, 0x200, 0x400, 0x800 and 0x1000 become the flag on the matching
    /// format value. Each record consumes nine ints, or 36 bytes.
    /// </summary>
    internal ShapeFlags[] ReadFlagRecords()
    {
        if (this.itemCount == 0)
        {
            return null;
        }
        using (MemoryStream input = new MemoryStream(this.data))
        {
            BinaryReader binaryReader = new BinaryReader(input);
            ShapeFlags[] array = new ShapeFlags[this.itemCount];
            for (int i = 0; i < array.Length; i++)
            {
                ShapeFlags shapeFlags = new ShapeFlags();
                int num = binaryReader.ReadInt32();
                shapeFlags.isLocked = ((num & 0x2000) != 0);
                shapeFlags.isFlipped = ((num & 0x20) != 0);
                shapeFlags.isFilled = ((num & 0x10) != 0);
                shapeFlags.isStroked = ((num & 8) != 0);
                shapeFlags.isShadowed = ((num & 4) != 0);
                shapeFlags.isHidden = ((num & 2) != 0);
                shapeFlags.isVisibleInText = ((num & 1) != 0);
                // Arrow formats are always read as flagged, and only their integer value is kept
                // for ArrowHead.
                shapeFlags.startArrow = new ArrowHead(ReadBorderFormat(binaryReader, true).GetValue());
                shapeFlags.endArrow = new ArrowHead(ReadBorderFormat(binaryReader, true).GetValue());
                shapeFlags.hasShadow = ReadBorderFormat(binaryReader, (num & 0x800) != 0);
                shapeFlags.hasGlow = ReadBorderFormat(binaryReader, (num & 0x1000) != 0);
                shapeFlags.hasReflection = ReadBorderFormat(binaryReader, (num & 0x80) != 0);
                shapeFlags.hasSoftEdges = ReadBorderFormat(binaryReader, (num & 0x100) != 0);
                shapeFlags.hasBevel = ReadBorderFormat(binaryReader, (num & 0x200) != 0);
                shapeFlags.hasOutline = ReadBorderFormat(binaryReader, (num & 0x400) != 0);
                array[i] = shapeFlags;
            }
            return array;
        }
    }

    /// <summary>
    /// Reads one 4-byte value and attaches the flag the caller has taken from the record's bit
    /// mask.
    /// </summary>
    private static BorderFormat ReadBorderFormat(BinaryReader reader, bool flagged)
    {
        int value = reader.ReadInt32();
        return new BorderFormat(value, flagged);
    }

    /// <summary>
    /// Unlike the other readers, this one tests itemSize, not itemCount: a header with count 0 and
    /// a nonzero size yields an empty array instead of null.
    /// </summary>
    internal BorderSet[] ReadQuadRecords()
    {
        if (this.itemSize == 0)
        {
            return null;
        }
        using (MemoryStream input = new MemoryStream(this.data))
        {
            BinaryReader binaryReader = new BinaryReader(input);
            BorderSet[] array = new BorderSet[this.itemCount];
            for (int i = 0; i < this.itemCount; i++)
            {
                BorderSet borderSet = new BorderSet();
                borderSet.TopBorder = EncodeFlaggedInt(binaryReader.ReadInt32());
                borderSet.LeftBorder = EncodeFlaggedInt(binaryReader.ReadInt32());
                borderSet.BottomBorder = EncodeFlaggedInt(binaryReader.ReadInt32());
                borderSet.RightBorder = EncodeFlaggedInt(binaryReader.ReadInt32());
                array[i] = borderSet;
            }
            return array;
        }
    }

    /// <summary>
    /// Sets the sign bit only when the format is flagged and its value is between 0 and 127.
    /// Example: flagged 5 becomes 5 | 0x80000000 = -2147483643, while flagged 200 stays 200 and its
    /// flag is lost on storage.
    /// </summary>
    internal static int DecodeFlaggedInt(BorderFormat format)
    {
        int num = format.GetValue();
        if (format.IsFlagged() && IsSmallValue(num))
        {
            num |= int.MinValue;
        }
        return num;
    }

    /// <summary>
    /// Reverses DecodeFlaggedInt: with the sign bit set and a low 31-bit part from 0 to 127, that
    /// part comes back flagged. Example: -2147483643 gives flagged 5. Anything else, such as -1,
    /// whose low part is 0x7FFFFFFF, comes back unflagged and unchanged.
    /// </summary>
    internal static BorderFormat EncodeFlaggedInt(int value)
    {
        if ((value & int.MinValue) != 0)
        {
            int num = value & int.MaxValue;
            if (IsSmallValue(num))
            {
                return new BorderFormat(num, true);
            }
        }
        return new BorderFormat(value, false);
    }

    /// <summary>
    /// Negative values are excluded, so only 0..127 can be carried in flagged form.
    /// </summary>
    private static bool IsSmallValue(int value)
    {
        if (value >= 0)
        {
            return value <= 127;
        }
        return false;
    }

    /// <summary>
    /// Mirrors the 8-byte command layout: two bytes, then three shorts that widen back into the
    /// parameter fields.
    /// </summary>
    internal DrawingCommand[] ReadDrawingCommands()
    {
        if (this.itemCount == 0)
        {
            return null;
        }
        using (MemoryStream input = new MemoryStream(this.data))
        {
            BinaryReader binaryReader = new BinaryReader(input);
            DrawingCommand[] array = new DrawingCommand[this.itemCount];
            for (int i = 0; i < array.Length; i++)
            {
                DrawingCommand drawingCommand = new DrawingCommand();
                drawingCommand.Operation = (Shape.Operation)binaryReader.ReadByte();
                drawingCommand.Flags = binaryReader.ReadByte();
                drawingCommand.Param1 = binaryReader.ReadInt16();
                drawingCommand.Param2 = binaryReader.ReadInt16();
                drawingCommand.Param3 = binaryReader.ReadInt16();
                array[i] = drawingCommand;
            }
            return array;
        }
    }

    /// <summary>
    /// Each 2-byte code is read unsigned, so values stay in 0..65535 before PathSegmentCodec
    /// decodes them.
    /// </summary>
    internal ConnectionSite[] ReadShortCodes()
    {
        if (this.itemCount == 0)
        {
            return null;
        }
        using (MemoryStream input = new MemoryStream(this.data))
        {
            BinaryReader binaryReader = new BinaryReader(input);
            ConnectionSite[] array = new ConnectionSite[this.itemCount];
            for (int i = 0; i < array.Length; i++)
            {
                int num = binaryReader.ReadUInt16();
                array[i] = PathSegmentCodec.DecodeSegment(num);
            }
            return array;
        }
    }

    /// <summary>
    /// Reads one plain 4-byte int per item; this matches the fallback layout ReadFrom uses for
    /// headers that do not fit.
    /// </summary>
    internal int[] ReadInt32Array()
    {
        if (this.itemCount == 0)
        {
            return null;
        }
        using (MemoryStream input = new MemoryStream(this.data))
        {
            BinaryReader binaryReader = new BinaryReader(input);
            int[] array = new int[this.itemCount];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = binaryReader.ReadInt32();
            }
            return array;
        }
    }
}
