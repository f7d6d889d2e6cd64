// Written from their callers. IXLSRanges: a group of ranges that stands as one range
// (XlsChartSerie.ResolveRange's ResolveRange hands it back as IXLSRange, counts it; the sheet group's GetNamedRanges gives
// none). IMarkersDesigner: the workbook's template-markers processor (XlsWorkbook.GetSorter, the sheet group's
// ReservedMarkerDesigner, which throws); its callers call no member of it.
namespace MellaRio.Core
{
    public interface IXLSRanges : IXLSRange
    {
        int Count { get; }
    }

    public interface IMarkersDesigner
    {
    }
}
