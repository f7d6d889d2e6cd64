// Written from its callers for MR125 (the chart xlsx readers ChartParser/.3/.5/.13/.14/.15 and ShapeXmlReader, the spPr
// writers ChartTextAreaWriter.3, ChartXmlWriter.11 and ChartSeriesXmlWriter.12, ChartAxisReader, ChartSerieFormatAdapter,
// and program 011's DataLabels.FrameFormat.Fill.Texture): the rich fill (solid, pattern, gradient, texture or picture) of a
// chart element that has a line and an area format, an a:*Fill of its c:spPr. It is the built shape fill XlsShapeFill,
// made on first use; in .xls the element's GELFRAME record stays as read (it is not parsed into this fill).
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartFrameFormat
    {
        private XlsShapeFill m_fill;

        public IShapeFill Fill
        {
            get
            {
                if (m_fill == null)
                    m_fill = new XlsShapeFill(ReservedHandle, this);
                return m_fill;
            }
        }
    }

    public partial class XlsChartSerieDataFormat
    {
        private XlsShapeFill m_fill;

        public IShapeFill Fill
        {
            get
            {
                if (m_fill == null)
                    m_fill = new XlsShapeFill(ReservedHandle, this);
                return m_fill;
            }
        }
    }

    public partial class XlsChartDropBar
    {
        private XlsShapeFill m_fill;

        public IShapeFill Fill
        {
            get
            {
                if (m_fill == null)
                    m_fill = new XlsShapeFill(ReservedHandle, this);
                return m_fill;
            }
        }
    }
}
