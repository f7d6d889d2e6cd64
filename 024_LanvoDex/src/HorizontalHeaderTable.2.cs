/*
 * Reads the fields of a TrueType horizontal header table from a BinaryInput in file order, and
 * writes them back through a BigEndianWriter2 in the same order, so a table that is read and
 * rewritten keeps its layout. Only version 1.0 is accepted, and the four reserved fields are kept
 * so that they round-trip unchanged.
 */
using System;

internal class HorizontalHeaderTable : ContentSerializer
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

    internal HorizontalHeaderTable(BinaryInput reader)
    {
        Version = reader.abrp();
        // 65536 is 1.0 in 16.16 fixed point. Any other value throws after only the version has
        // been consumed from the reader.
        if (Version != 65536u)
        {
            throw new NotSupportedException("only TT version 1.0 is supported");
        }
        Ascender = reader.abrq();
        Descender = reader.abrq();
        LineGap = reader.abrq();
        AdvanceWidthMax = reader.abrr();
        MinLeftSideBearing = reader.abrq();
        MinRightSideBearing = reader.abrq();
        XMaxExtent = reader.abrq();
        CaretSlopeRise = reader.abrq();
        CaretSlopeRun = reader.abrq();
        CaretOffset = reader.abrq();
        Reserved1 = reader.abrq();
        Reserved2 = reader.abrq();
        Reserved3 = reader.abrq();
        Reserved4 = reader.abrq();
        MetricDataFormat = reader.abrq();
        // This is the last field read. In the standard layout it counts the entries of the
        // horizontal metrics table.
        NumberOfHMetrics = reader.abrr();
    }

    /// <summary>
    /// The write order must match the constructor's read order field for field. Swapping two lines
    /// would shift every later field in the output.
    /// </summary>
    internal override void WriteContent(BigEndianWriter2 writer)
    {
        writer.abrh(Version);
        writer.abrj(Ascender);
        writer.abrj(Descender);
        writer.abrj(LineGap);
        writer.abrj(AdvanceWidthMax);
        writer.abrj(MinLeftSideBearing);
        writer.abrj(MinRightSideBearing);
        writer.abrj(XMaxExtent);
        writer.abrj(CaretSlopeRise);
        writer.abrj(CaretSlopeRun);
        writer.abrj(CaretOffset);
        writer.abrj(Reserved1);
        writer.abrj(Reserved2);
        writer.abrj(Reserved3);
        writer.abrj(Reserved4);
        writer.abrj(MetricDataFormat);
        writer.abrj(NumberOfHMetrics);
    }
}
