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
        NumberOfHMetrics = reader.abrr();
    }

    internal override void WriteContent(BigEndianWriter2 writer)
    {
        writer.abrh(Version);
        writer.abrj((int)Ascender);
        writer.abrj((int)Descender);
        writer.abrj((int)LineGap);
        writer.abrj((int)AdvanceWidthMax);
        writer.abrj((int)MinLeftSideBearing);
        writer.abrj((int)MinRightSideBearing);
        writer.abrj((int)XMaxExtent);
        writer.abrj((int)CaretSlopeRise);
        writer.abrj((int)CaretSlopeRun);
        writer.abrj((int)CaretOffset);
        writer.abrj((int)Reserved1);
        writer.abrj((int)Reserved2);
        writer.abrj((int)Reserved3);
        writer.abrj((int)Reserved4);
        writer.abrj((int)MetricDataFormat);
        writer.abrj((int)NumberOfHMetrics);
    }
}
