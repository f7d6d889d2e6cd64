// Written from its caller (ChartXmlWriter.WriteErrorBars, the .xlsx writer of a series' data points; its out twin
// ChartSeriesXmlWriter.10 names it bsq): when the series line carries IsUserTaiend, the writer marks the point's line with
// it before writing the point (WriteDataPointFormat then leaves out the point's own c:spPr, so the series line applies)
// and clears it again after the point is written.
namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartBorder
    {
        internal void Write()
        {
            IsUserTaiend = true;
        }
    }
}
