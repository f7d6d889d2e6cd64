// Written from its caller (ChartTextAreaWriter's a:ln writer, ChartTextAreaWriter.FillProperties.cs): the DrawingML line settings
// of a chart line that the LineFormat record does not hold, next to those in the other XlsChartBorder partial. The line's own
// fill (a:ln/a:gradFill) is the built shape fill XlsShapeFill, made on first use as the chart elements' Fill
// (XlsChartFrameFormat and the other chart formats among the written files); the line counts as gradient-filled only once that fill is set to a gradient. The join (a:round,
// a:bevel, a:miter) starts at Round, the enum's first value.
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartBorder
    {
        private XlsShapeFill m_lineFill;

        public IShapeFill Fill
        {
            get
            {
                if (m_lineFill == null)
                    m_lineFill = new XlsShapeFill(ReservedHandle, this);
                return m_lineFill;
            }
        }

        public bool HasGradientFill
        {
            get { return m_lineFill != null && m_lineFill.FillType == ShapeFillType.Gradient; }
        }

        internal XLSXBorderJoinType JoinType { get; set; }
    }
}
