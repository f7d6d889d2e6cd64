/*
 * Holds the TrueType/OpenType horizontal header (hhea) table, with one field per table entry. The
 * constructor reads every entry in table order from the reader's current position and rejects any
 * version other than 1.0. Write emits the same fields in the same order, so a table that was read
 * can be written back entry for entry.
 */
using System;

internal class HorizontalHeaderTable : FontTable
{
    internal ushort AdvanceWidthMax;

    internal short Ascender;

    internal short CaretOffset;

    internal short CaretSlopeRise;

    internal short CaretSlopeRun;

    internal short Descender;

    internal short LineGap;

    internal short MetricDataFormat;

    internal short MinLeftSideBearing;

    internal short MinRightSideBearing;

    /// <summary>
    /// Under the hhea standard, this is the count of advance-width and left-side-bearing pairs in
    /// the hmtx table.
    /// </summary>
    internal ushort NumberOfHMetrics;

    internal uint Version;

    internal short XMaxExtent;

    internal short Reserved1;

    internal short Reserved2;

    internal short Reserved3;

    internal short Reserved4;

    /// <summary>
    /// The reader must sit at the start of the table. Entries are read strictly in sequence, so
    /// moving any of these lines misaligns every value after it.
    /// </summary>
    internal HorizontalHeaderTable(FontDataReader2 reader)
    {
        Version = reader.ReadUInt32();
        // 65536 is 0x00010000, which is version 1.0 in 16.16 fixed point; any other value throws
        // before any further bytes are read.
        if (Version != 65536)
        {
            throw new NotSupportedException("OS/2 exception");
        }
        Ascender = reader.ReadInt16();
        Descender = reader.ReadInt16();
        LineGap = reader.ReadInt16();
        AdvanceWidthMax = reader.ReadUInt16();
        MinLeftSideBearing = reader.ReadInt16();
        MinRightSideBearing = reader.ReadInt16();
        XMaxExtent = reader.ReadInt16();
        CaretSlopeRise = reader.ReadInt16();
        CaretSlopeRun = reader.ReadInt16();
        CaretOffset = reader.ReadInt16();
        // The reserved entries are kept so that Write can emit them unchanged and later entries
        // keep their positions.
        Reserved1 = reader.ReadInt16();
        Reserved2 = reader.ReadInt16();
        Reserved3 = reader.ReadInt16();
        Reserved4 = reader.ReadInt16();
        MetricDataFormat = reader.ReadInt16();
        NumberOfHMetrics = reader.ReadUInt16();
    }

    internal override void Write(FontDataWriter writer)
    {
        // The order must match the constructor's reads exactly, entry for entry.
        writer.WriteUInt32(Version);
        writer.WriteShort(Ascender);
        writer.WriteShort(Descender);
        writer.WriteShort(LineGap);
        writer.WriteShort(AdvanceWidthMax);
        writer.WriteShort(MinLeftSideBearing);
        writer.WriteShort(MinRightSideBearing);
        writer.WriteShort(XMaxExtent);
        writer.WriteShort(CaretSlopeRise);
        writer.WriteShort(CaretSlopeRun);
        writer.WriteShort(CaretOffset);
        writer.WriteShort(Reserved1);
        writer.WriteShort(Reserved2);
        writer.WriteShort(Reserved3);
        writer.WriteShort(Reserved4);
        writer.WriteShort(MetricDataFormat);
        writer.WriteShort(NumberOfHMetrics);
    }
}
