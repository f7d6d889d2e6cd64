// Written from its caller (XlsChart.ApplySecondaryCategoryAxis ApplyChartType, the chart's whole type set anew): before the type's
// formats are made again (bli) every serie lets go of what belonged to the type it had, as a serie whose own type is
// set does before it hands the change to the chart (XlsChartSerie.GetChartTypeForFormat ApplyChartType: its points' formats, error bars and
// label settings); after the chart's formats were cleared (blh) every serie is back in the first chart group, the one
// format ApplyChartType adds (AddChartFormats' volume types put their series in the second group when the series are
// made, XlsChart.GetIsChartPie).
namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartSeries
    {
        internal void bli()
        {
            foreach (XlsChartSerie serie in this)
                serie.ClearTypeSettings();
        }

        internal void blh()
        {
            foreach (XlsChartSerie serie in this)
                serie.ChartGroup = 0;
        }
    }

    public partial class XlsChartSerie
    {
        // what XlsChartSerie.ApplyChartType lets go of when the type changes
        internal void ClearTypeSettings()
        {
            m_dataPoints.Clear();
            HasErrorBarsX = false;
            HasErrorBarsY = false;
            serieLabels.Clear();
        }
    }
}
