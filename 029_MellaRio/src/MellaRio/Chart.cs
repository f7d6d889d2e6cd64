// Written from its callers (011 Form1: Worksheet.Charts.Add(ExcelChartType), DataRange,
// SeriesDataFromRange, ChartTitle, ChartTitleArea, Series[i], HasDataTable; WorksheetChartsCollection,
// SheetShapeCollection.CreateShape, the drawing writer's shape map): the public chart placed on a worksheet, a chart
// shape (position from XlsShape: TopRow, LeftColumn, ...) whose chart members are those of the chart it holds.
using MellaRio.Charts;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio
{
    public class Chart : XlsChartShape
    {
        internal Chart(ExcelObjectFactory application, object parent)
            : base(application, parent)
        {
        }

        internal Chart(ExcelObjectFactory application, object parent, SpContainerRecord container, ExcelParseOptions options)
            : base(application, parent, container, options)
        {
        }

        public ExcelChartType ChartType
        {
            get { return ChartObject.ChartType; }
            set { ChartObject.ChartType = value; }
        }

        public IXLSRange DataRange
        {
            get { return ChartObject.DataRange; }
            set { ChartObject.DataRange = value; }
        }

        public bool SeriesDataFromRange
        {
            get { return ChartObject.SeriesDataFromRange; }
            set { ChartObject.SeriesDataFromRange = value; }
        }

        public string ChartTitle
        {
            get { return ChartObject.ChartTitle; }
            set { ChartObject.ChartTitle = value; }
        }

        public ChartTextArea ChartTitleArea
        {
            get { return (ChartTextArea)ChartObject.ChartTitleArea; }
        }

        public ChartSeries Series
        {
            get { return (ChartSeries)ChartObject.Series; }
        }

        public bool HasDataTable
        {
            get { return ChartObject.HasDataTable; }
            set { ChartObject.HasDataTable = value; }
        }
    }
}
