// Written from AxisTickRecord (src/AxisTickRecord.cs) and ChartTextRecord, which only cast their bytes to them: the value
// types of the TICK record's fields (MS-XLS 2.4.323: tktMajor/tktMinor 0-3, tlt 0-3, rot 0-3, as in TEXT's rot).
namespace MellaRio.Core.Parser.Biff_Records.Charts
{
    internal enum TickMarkType : byte
    {
    }

    internal enum TickLabelPositionType : byte
    {
    }

    internal enum TRotation : ushort
    {
    }
}
