// Class held by no folder: the public chart series the programs use (chart.Series[i], 011), over the internal
// XlsChartSerie; ExcelObjectFactory.CreateChartSerie makes it, ChartSeries and ChartSerieDataFormat hand it out.
// Its members (CategoryLabels, Values, DataPoints, TrendLines, ErrorBar, ...) are XlsChartSerie's.
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Charts
{
    public class ChartSerie : XlsChartSerie
    {
        internal ChartSerie(ExcelObjectFactory application, object parent)
            : base(application, parent)
        {
        }
    }
}
