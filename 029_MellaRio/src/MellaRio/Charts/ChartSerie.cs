// Class held by no folder: the public chart series the programs use (chart.Series[i], 011), over the internal
// XlsChartSerie; ExcelObjectFactory.CreateChartSerie makes it, ChartSeries and ChartSerieDataFormat hand it out.
// Its members (CategoryLabels, Values, DataPoints, TrendLines, ErrorBar, ...) are XlsChartSerie's.
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Charts
{
    public class ChartSerie : XlsChartSerie
    {
        internal ChartSerie(ExcelObjectFactory application, object parent)
            : base(application, parent)
        {
        }

        // A series read from the chart's BIFF records (XlsChart reads them from position index on).
        internal ChartSerie(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int index)
            : base(application, parent, records, ref index)
        {
        }
    }
}
