/*
 * Parses and writes the TrueType 'hhea' table: a 32-bit version followed by sixteen 16-bit values,
 * read into fields in the order they occur in the stream. The constructor consumes them from a
 * FontDataReader and Write emits the same fields in the same order to a FontDataWriter, so a table
 * that is read and then written comes out in the same layout.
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
    internal ushort NumberOfHMetrics;
    internal uint Version;
    internal short XMaxExtent;
    internal short Reserved1;
    internal short Reserved2;
    internal short Reserved3;
    internal short Reserved4;

    /// <summary>
    /// Конструктор. Читает значения из потока.
    /// </summary>
    /// <param name="reader">Исходный поток данных.</param>
    internal HorizontalHeaderTable(FontDataReader reader) : base()
    {
        Version = reader.ReadUInt32(); //Table version number. Only 0x00010000 is allowed.
        // Any version other than 0x00010000 ends construction before any further field is read,
        // leaving the reader just past the version.
        if (Version != 0x00010000)
            throw new NotSupportedException("");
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
        // Reserved values are stored rather than skipped so that Write can emit them back exactly
        // as they were read.
        Reserved1 = reader.ReadInt16();
        Reserved2 = reader.ReadInt16();
        Reserved3 = reader.ReadInt16();
        Reserved4 = reader.ReadInt16();
        MetricDataFormat = reader.ReadInt16();
        NumberOfHMetrics = reader.ReadUInt16();
    }
    /// <summary>
    /// Запись таблицы 'hhea'.
    /// </summary>
    /// <param name="writer">Поток для записи.</param>
    internal override void Write(FontDataWriter writer)
    {
        // The write order must match the constructor's reads field for field; moving any write
        // would shift every later field when the table is parsed again.
        writer.WriteUInt32(Version);
        writer.WriteInt16(Ascender);
        writer.WriteInt16(Descender);
        writer.WriteInt16(LineGap);
        writer.WriteInt16(AdvanceWidthMax);
        writer.WriteInt16(MinLeftSideBearing);
        writer.WriteInt16(MinRightSideBearing);
        writer.WriteInt16(XMaxExtent);
        writer.WriteInt16(CaretSlopeRise);
        writer.WriteInt16(CaretSlopeRun);
        writer.WriteInt16(CaretOffset);
        writer.WriteInt16(Reserved1);
        writer.WriteInt16(Reserved2);
        writer.WriteInt16(Reserved3);
        writer.WriteInt16(Reserved4);
        writer.WriteInt16(MetricDataFormat);
        writer.WriteInt16(NumberOfHMetrics);
    }
}
