// Written from its callers (ChartXmlWriter.WriteChartSheet and ChartSeriesXmlWriter.13 WriteChartSheet: the chart sheet's
// sheetView@zoomScale, a percentage): the zoom of the chart sheet's window, from its Scl record as read (MS-XLS 2.4.247:
// nscl / dscl); 100 where none was read.
namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChart
    {
        internal int Zoom
        {
            get
            {
                if (m_windowZoom == null)
                    return 100;
                return m_windowZoom.Numerator * 100 / m_windowZoom.Denominator;
            }
        }
    }
}
