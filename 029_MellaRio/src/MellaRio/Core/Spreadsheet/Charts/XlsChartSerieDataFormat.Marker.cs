// Written from its callers (ChartXmlWriter.WriteRangeElement, the c:marker writer of the .xlsx chart save; its out twin
// ChartSeriesXmlWriter.12 reads it the same way): whether the format holds a fill of its own. The marker reader
// (ChartParser.ReadSerieReference ReadMarkerFormat) reads the marker's picture or other rich fill into Fill; the writer takes the picture
// and the transparency from Fill only when one was made, as the Fill getter makes an empty one on first use.
namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartSerieDataFormat
    {
        internal bool IsSupportFill
        {
            get { return m_fill != null; }
        }
    }
}
