// Class held by no folder: the public chart sheet (a workbook sheet holding one chart), over the internal XlsChart
// as Worksheet stands over XlsWorksheet; XlsChartsCollection makes it with the constructor below.
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio
{
    public class ChartSheet : XlsChart
    {
        internal ChartSheet(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }
    }
}
