// Written from their callers: a chart placed on a sheet as a shape (XlsWorksheetChartsCollection hands
// them out and removes them through it; XlsChartShape and the public MellaRio.Chart are such shapes) and a sheet's
// chart shapes (the worksheet chart collection; XlsWorksheetCollection.GetChartShapes). Also the two interfaces
// the chart's class lists and nothing calls through (a chart holder, a chart that clones itself): no members.
namespace MellaRio.Core
{
    public interface IChartShape
    {
        void Remove();
    }

    public interface IChartShapes
    {
    }

    public interface IChartHost
    {
    }

    public interface IChartCloneable
    {
    }
}
