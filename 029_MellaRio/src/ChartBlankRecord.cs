/*
 * Adds no data to the coordinate base, so it is a record of the common coordinate fields alone: 6
 * bytes for Version97to2003 and 10 bytes for every other version.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordType(TBIFFRecord.Blank)]
internal class ChartBlankRecord : ChartCoordinateRecordBase
{
    private const int CompactSize = 6;
    internal const int PayloadSize = 10;

    public override int MaximumRecordSize
    {
        get { return 6; }
    }

    public override int MinimumRecordSize
    {
        get { return 6; }
    }

    public ChartBlankRecord()
    {
    }

    protected override void ReadExtraData(DataProvider provider, int offset, ExcelVersion version)
    {
    }

    protected override void WriteExtraData(DataProvider provider, int offset, ExcelVersion version)
    {
    }

    /// <summary>
    /// Does not call the base size: 6 is two 16-bit coordinates plus the 16-bit value, and other
    /// versions widen both coordinates to 32 bits, adding 4 bytes to make PayloadSize.
    /// </summary>
    public override int GetStoreSize(ExcelVersion version)
    {
        int num = 6;
        if (version != ExcelVersion.Version97to2003)
        {
            num += 4;
        }
        return num;
    }
}
