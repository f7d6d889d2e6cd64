// Written from its callers: a chart placed on a sheet as a shape (the xlsx drawing reader makes one for a
// graphicFrame that holds a chart, the sheet's chart collection hands them out, the drawing writer and
// ChartShapeWriter write its anchor and chart part). ChartObject is the chart itself, made through the application's
// chart factory with the shape as its parent (so the chart finds its sheet and knows it is embedded); OffsetX/OffsetY
// and ExtentsX/ExtentsY are the frame's a:off/a:ext (EMU) as read.
namespace MellaRio.Core.Spreadsheet.Shapes
{
    using MellaRio.Core.Spreadsheet.Charts;

    public partial class XlsChartShape : XlsShape
    {
        private XlsChart m_chart;

        internal XlsChartShape(IApplicationContext application, object parent)
            : base(application, parent)
        {
            m_chart = ((AppHost)application).CreateChart(this);
        }

        public XlsChart ChartObject
        {
            get { return m_chart; }
        }

        public int OffsetX { get; set; }
        public int OffsetY { get; set; }
        public int ExtentsX { get; set; }
        public int ExtentsY { get; set; }
    }
}
