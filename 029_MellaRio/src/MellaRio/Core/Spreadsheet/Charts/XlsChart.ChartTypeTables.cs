// Rest of XlsChart: the static chart-type tables, filled from their uses and ECMA-376 / MS-XLS chart groups.
namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChart
    {
        static XlsChart()
        {
            // names of the chart-group records (XlsChartFormat.GetType/GetChartTypeName): a pie, doughnut or pie-of-pie
            // group shows one legend entry per data point
            ChartTypeNames = new string[] { "Pie", "Boppop" };
            // groups that take a data table (CheckDataTablePossibility): column/bar, line (and stock), area
            ErrorBarTypeNames = new string[] { "Bar", "Line", "Area" };
            // groups whose series take error bars (ECMA-376 errBars in barSer, lineSer, areaSer, scatterSer, bubbleSer)
            DEF_SUPPORT_ERROR_BARS = new string[] { "Bar", "Line", "Area", "Scatter" };

            // 3-D charts with a series (depth) axis: IsSeriesAxisAvail, CreateChartElements
            DEF_SUPPORT_SERIES_AXIS = new ExcelChartType[]
            {
                ExcelChartType.Column3D, ExcelChartType.Line3D, ExcelChartType.Area3D,
                ExcelChartType.Surface3D, ExcelChartType.Surface3DNoColor, ExcelChartType.SurfaceContour, ExcelChartType.SurfaceContourNoColor,
                ExcelChartType.Cylinder3DClustered, ExcelChartType.Cone3DClustered, ExcelChartType.Pyramid3DClustered
            };
            // the pivot chart's series axis is written for the same types (IsPivot3DChart)
            HighLowLineChartTypes = DEF_SUPPORT_SERIES_AXIS;
            // drawn with a vanishing point (IsPerspective -> Chart3d fPerspective): the 3-D types with a depth axis, but not
            // the contour charts, seen from the top
            PerspectiveChartTypes = new ExcelChartType[]
            {
                ExcelChartType.Column3D, ExcelChartType.Line3D, ExcelChartType.Area3D,
                ExcelChartType.Surface3D, ExcelChartType.Surface3DNoColor,
                ExcelChartType.Cylinder3DClustered, ExcelChartType.Cone3DClustered, ExcelChartType.Pyramid3DClustered
            };
            // a pivot chart cannot be a scatter, bubble or stock chart (PivotTable setter)
            SeriesAxisChartTypes = new ExcelChartType[]
            {
                ExcelChartType.ScatterMarkers, ExcelChartType.ScatterSmoothedLineMarkers, ExcelChartType.ScatterSmoothedLine,
                ExcelChartType.ScatterLineMarkers, ExcelChartType.ScatterLine, ExcelChartType.Bubble, ExcelChartType.Bubble3D,
                ExcelChartType.StockHighLowClose, ExcelChartType.StockOpenHighLowClose,
                ExcelChartType.StockVolumeHighLowClose, ExcelChartType.StockVolumeOpenHighLowClose
            };
            // 3-D charts with walls and floor (Walls, SupportWallsFloor, plot area): all 3-D types but the 3-D pies
            SupportWallsFloorTypes = new ExcelChartType[]
            {
                ExcelChartType.Column3DClustered, ExcelChartType.Column3DStacked, ExcelChartType.Column3D100PercentStacked, ExcelChartType.Column3D,
                ExcelChartType.Bar3DClustered, ExcelChartType.Bar3DStacked, ExcelChartType.Bar3D100PercentStacked,
                ExcelChartType.Line3D, ExcelChartType.Area3D, ExcelChartType.Area3DStacked, ExcelChartType.Area3D100PercentStacked,
                ExcelChartType.Surface3D, ExcelChartType.Surface3DNoColor, ExcelChartType.SurfaceContour, ExcelChartType.SurfaceContourNoColor,
                ExcelChartType.CylinderClustered, ExcelChartType.CylinderStacked, ExcelChartType.Cylinder100PercentStacked,
                ExcelChartType.CylinderBarClustered, ExcelChartType.CylinderBarStacked, ExcelChartType.CylinderBar100PercentStacked, ExcelChartType.Cylinder3DClustered,
                ExcelChartType.ConeClustered, ExcelChartType.ConeStacked, ExcelChartType.Cone100PercentStacked,
                ExcelChartType.ConeBarClustered, ExcelChartType.ConeBarStacked, ExcelChartType.ConeBar100PercentStacked, ExcelChartType.Cone3DClustered,
                ExcelChartType.PyramidClustered, ExcelChartType.PyramidStacked, ExcelChartType.Pyramid100PercentStacked,
                ExcelChartType.PyramidBarClustered, ExcelChartType.PyramidBarStacked, ExcelChartType.PyramidBar100PercentStacked, ExcelChartType.Pyramid3DClustered
            };
            // IsChart3D: the walls/floor types and the 3-D pies
            Chart3DTypes = new ExcelChartType[SupportWallsFloorTypes.Length + 2];
            SupportWallsFloorTypes.CopyTo(Chart3DTypes, 0);
            Chart3DTypes[SupportWallsFloorTypes.Length] = ExcelChartType.Pie3D;
            Chart3DTypes[SupportWallsFloorTypes.Length + 1] = ExcelChartType.Pie3DExploded;
            // pie and doughnut charts: no axes (IsCategoryAxisAvail/IsValueAxisAvail), percentage labels (CanChartPercentageLabel),
            // no gridlines (CheckForSupportGridLine, SetToDefaultGridlines: gridlines belong to axes)
            NoAxisChartTypes = new ExcelChartType[]
            {
                ExcelChartType.Pie, ExcelChartType.Pie3D, ExcelChartType.PieOfPie, ExcelChartType.PieExploded,
                ExcelChartType.Pie3DExploded, ExcelChartType.PieBar, ExcelChartType.Doughnut, ExcelChartType.DoughnutExploded
            };
            GroupedChartTypes = NoAxisChartTypes;
            BubbleChartTypes = NoAxisChartTypes;
            // 2-D charts drawn without a plot-area fill (plot area): pie, doughnut and radar (3-D pies are in neither list)
            DropLineChartTypes = new ExcelChartType[]
            {
                ExcelChartType.Pie, ExcelChartType.Pie3D, ExcelChartType.PieOfPie, ExcelChartType.PieExploded,
                ExcelChartType.Pie3DExploded, ExcelChartType.PieBar, ExcelChartType.Doughnut, ExcelChartType.DoughnutExploded,
                ExcelChartType.Radar, ExcelChartType.RadarMarkers, ExcelChartType.RadarFilled
            };
            // IsChartLine
            LineChartTypes = new ExcelChartType[]
            {
                ExcelChartType.Line, ExcelChartType.LineStacked, ExcelChartType.Line100PercentStacked, ExcelChartType.LineMarkers,
                ExcelChartType.LineMarkersStacked, ExcelChartType.LineMarkers100PercentStacked, ExcelChartType.Line3D
            };
            // IsChartBubble
            BubbleChartTypes2 = new ExcelChartType[] { ExcelChartType.Bubble, ExcelChartType.Bubble3D };
            // IsChartExploded
            ExplodedChartTypes = new ExcelChartType[] { ExcelChartType.PieExploded, ExcelChartType.Pie3DExploded, ExcelChartType.DoughnutExploded };
            // IsChartScatter
            ScatterChartTypes = new ExcelChartType[]
            {
                ExcelChartType.ScatterMarkers, ExcelChartType.ScatterSmoothedLineMarkers, ExcelChartType.ScatterSmoothedLine,
                ExcelChartType.ScatterLineMarkers, ExcelChartType.ScatterLine
            };
            // IsChartSmoothedLine
            ErrorBarChartTypes = new ExcelChartType[] { ExcelChartType.ScatterSmoothedLineMarkers, ExcelChartType.ScatterSmoothedLine };
            // IsChartStock (a stock chart gets its own group formats, ApplyChartType)
            CustomFormatChartTypes = new ExcelChartType[]
            {
                ExcelChartType.StockHighLowClose, ExcelChartType.StockOpenHighLowClose,
                ExcelChartType.StockVolumeHighLowClose, ExcelChartType.StockVolumeOpenHighLowClose
            };
            // series lines (CanChartHaveSeriesLines): ECMA-376 serLines in stacked 2-D bar charts and in of-pie charts
            DoughnutChartTypes = new ExcelChartType[]
            {
                ExcelChartType.ColumnStacked, ExcelChartType.Column100PercentStacked, ExcelChartType.BarStacked,
                ExcelChartType.Bar100PercentStacked, ExcelChartType.PieOfPie, ExcelChartType.PieBar
            };
            // the grouping of the chart XML (clustered / percentStacked / stacked / standard): IsClustered, IsChart_100, IsStacked
            CircularChartTypes = new ExcelChartType[]
            {
                ExcelChartType.ColumnClustered, ExcelChartType.Column3DClustered, ExcelChartType.BarClustered, ExcelChartType.Bar3DClustered,
                ExcelChartType.CylinderClustered, ExcelChartType.CylinderBarClustered, ExcelChartType.ConeClustered,
                ExcelChartType.ConeBarClustered, ExcelChartType.PyramidClustered, ExcelChartType.PyramidBarClustered
            };
            CategoryChartTypes = new ExcelChartType[]
            {
                ExcelChartType.Column100PercentStacked, ExcelChartType.Column3D100PercentStacked, ExcelChartType.Bar100PercentStacked,
                ExcelChartType.Bar3D100PercentStacked, ExcelChartType.Line100PercentStacked, ExcelChartType.LineMarkers100PercentStacked,
                ExcelChartType.Area100PercentStacked, ExcelChartType.Area3D100PercentStacked, ExcelChartType.Cylinder100PercentStacked,
                ExcelChartType.CylinderBar100PercentStacked, ExcelChartType.Cone100PercentStacked, ExcelChartType.ConeBar100PercentStacked,
                ExcelChartType.Pyramid100PercentStacked, ExcelChartType.PyramidBar100PercentStacked
            };
            MarkerChartTypes = new ExcelChartType[]
            {
                ExcelChartType.ColumnStacked, ExcelChartType.Column3DStacked, ExcelChartType.BarStacked, ExcelChartType.Bar3DStacked,
                ExcelChartType.LineStacked, ExcelChartType.LineMarkersStacked, ExcelChartType.AreaStacked, ExcelChartType.Area3DStacked,
                ExcelChartType.CylinderStacked, ExcelChartType.CylinderBarStacked, ExcelChartType.ConeStacked,
                ExcelChartType.ConeBarStacked, ExcelChartType.PyramidStacked, ExcelChartType.PyramidBarStacked
            };

            // series types that can share a chart with other types or go on the secondary axis (XlsChartSerie
            // ApplyChartType, UsePrimaryAxis): the 2-D groups; a 3-D scene (Chart3d: 3-D, cylinder/cone/pyramid, surface),
            // a stock chart (its own group formats) and a pie drawn in 3-D take the whole chart
            BarChartTypes = new ExcelChartType[]
            {
                ExcelChartType.ColumnClustered, ExcelChartType.ColumnStacked, ExcelChartType.Column100PercentStacked,
                ExcelChartType.BarClustered, ExcelChartType.BarStacked, ExcelChartType.Bar100PercentStacked,
                ExcelChartType.Line, ExcelChartType.LineStacked, ExcelChartType.Line100PercentStacked, ExcelChartType.LineMarkers,
                ExcelChartType.LineMarkersStacked, ExcelChartType.LineMarkers100PercentStacked,
                ExcelChartType.Pie, ExcelChartType.PieOfPie, ExcelChartType.PieExploded, ExcelChartType.PieBar,
                ExcelChartType.ScatterMarkers, ExcelChartType.ScatterSmoothedLineMarkers, ExcelChartType.ScatterSmoothedLine,
                ExcelChartType.ScatterLineMarkers, ExcelChartType.ScatterLine,
                ExcelChartType.Area, ExcelChartType.AreaStacked, ExcelChartType.Area100PercentStacked,
                ExcelChartType.Doughnut, ExcelChartType.DoughnutExploded,
                ExcelChartType.Radar, ExcelChartType.RadarMarkers, ExcelChartType.RadarFilled,
                ExcelChartType.Bubble, ExcelChartType.Bubble3D
            };
            // a chart whose series already differ in type: a series changing type finds or makes a group of its own
            // (ApplyChartType -> ResetFormatsForType)
            ConeChartTypes = new ExcelChartType[] { ExcelChartType.CombinationChart };
            // horizontal bars cannot share the axes of vertical groups (ECMA-376 barDir bar: category axis on the left),
            // so in a combination they go on the secondary axes (ResetFormatsForType, UpdateSerieAxisGroup)
            ColumnChartTypes = new ExcelChartType[]
            {
                ExcelChartType.BarClustered, ExcelChartType.BarStacked, ExcelChartType.Bar100PercentStacked
            };
        }
    }
}
