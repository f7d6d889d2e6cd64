/*
 * Reads the hhea table's fields in their fixed order from FontFile's current position. HmtxTable
 * uses NumberOfHMetrics to split its data into full metric pairs and bare side bearings.
 */
using System;

internal class HheaTable : FontTable
{
    public const string HheaTag = "hhea";

    public int Version;

    public short Ascender;

    public short Descender;

    public short LineGap;

    public ushort AdvanceWidthMax;

    public short MinLeftSideBearing;

    public short MinRightSideBearing;

    public short XMaxExtent;

    public short CaretSlopeRise;

    public short CaretSlopeRun;

    public short CaretOffset;

    public short Reserved1;

    public short Reserved2;

    public short Reserved3;

    public short Reserved4;

    public short MetricDataFormat;

    public ushort NumberOfHMetrics;

    public void Read()
    {
        try
        {
            this.Version = FontFile.ReadFixed();
            this.Ascender = FontFile.ReadFWord();
            this.Descender = FontFile.ReadFWord();
            LineGap = FontFile.ReadFWord();
            AdvanceWidthMax = FontFile.ReadUFWord();
            MinLeftSideBearing = FontFile.ReadFWord();
            this.MinRightSideBearing = FontFile.ReadFWord();
            this.XMaxExtent = FontFile.ReadFWord();
            // The caret fields use ReadInt16 rather than ReadFWord, though both fill short fields.
            this.CaretSlopeRise = FontFile.ReadInt16();
            CaretSlopeRun = FontFile.ReadInt16();
            this.CaretOffset = FontFile.ReadInt16();
            // The four reserved words are read only to move the position on to MetricDataFormat
            // and NumberOfHMetrics.
            this.Reserved1 = FontFile.ReadInt16();
            this.Reserved2 = FontFile.ReadInt16();
            this.Reserved3 = FontFile.ReadInt16();
            this.Reserved4 = FontFile.ReadInt16();
            MetricDataFormat = FontFile.ReadInt16();
            // This is read last, so a missing or extra read above would corrupt the count that
            // HmtxTable depends on.
            NumberOfHMetrics = FontFile.ReadUInt16();
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
}
