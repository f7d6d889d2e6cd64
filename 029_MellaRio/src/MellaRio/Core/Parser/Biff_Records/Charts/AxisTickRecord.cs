// Written from AxisTickRecord (src/AxisTickRecord.cs) and ChartTextRecord, which only cast their bytes to them: the value
// types of the TICK record's fields (MS-XLS 2.4.323: tktMajor/tktMinor 0-3, tlt 0-3, rot 0-3, as in TEXT's rot).
namespace MellaRio.Core.Parser.Biff_Records.Charts
{
    internal enum TickMarkType : byte
    {
        TickMarkNone = 0,
        TickMarkInside = 1,
        TickMarkOutside = 2,
        TickMarkCross = 3
    }

    internal enum TickLabelPositionType : byte
    {
        TickLabelPositionNone = 0,
        TickLabelPositionLow = 1,
        TickLabelPositionHigh = 2,
        TickLabelPositionNextToAxis = 3
    }

    internal enum TRotation : ushort
    {
    }
}
