// Written from its caller: ChartAxesGroup reads the plot area of a .xls chart and gives it the place
// and size of the CHARTPOS record that precedes it (MS-XLS Pos: x, y, dx, dy in 1/4000 of the chart area) with the x and y
// modes set, as the legend holds its own (XlsChartLegend: X, Y, Width, Height, IsXMode, IsYMode).
namespace MellaRio.Charts
{
    public partial class ChartPlotArea
    {
        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public bool IsXMode { get; set; }

        public bool IsYMode { get; set; }
    }
}
