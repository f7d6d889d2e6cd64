// Written from its callers (SheetShapeCollection.CreateShape makes the chart shape of an OBJ of type chart
// read from a sheet's drawing records, through MellaRio.Chart): the chart shape read from its drawing container, its
// chart made as for a new one.
using MellaRio;

namespace MellaRio.Core.Spreadsheet.Shapes
{
    public partial class XlsChartShape : IChartShape
    {
        internal XlsChartShape(IApplicationContext application, object parent, SpContainerRecord container, ExcelParseOptions options)
            : base(application, parent, container, options)
        {
            m_chart = ((AppHost)application).CreateChart(this);
        }
    }
}
