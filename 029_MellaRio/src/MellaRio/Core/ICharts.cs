// Interfaces held by no folder: a chart (XlsChart implements it; the chart sheets and the chart collections hand
// charts out through it) and the workbook's chart sheets (XlsWorkbook.Charts, XlsChartsCollection), with the members
// their callers use: the chart's name.
namespace MellaRio.Core
{
    public interface IChart
    {
        string Name { get; set; }
    }

    public interface ICharts
    {
    }
}
