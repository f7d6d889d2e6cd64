// Written from its callers (XlsChartSerie.FindSerieFormat moving a series' references with cut cells, RectangleSet,
// MergedCellsCollection): tests on cell rectangles, whose Right and Bottom are the last column and row themselves
// (Rectangle.FromLTRB(column, row, column, row) is one cell, as the reference tokens' GetBounds make them).
using System.Drawing;

namespace MellaRio.Core.Spreadsheet
{
    internal static partial class UtilityMethods
    {
        // the two cell rectangles share at least one cell
        internal static bool Intersects(Rectangle first, Rectangle second)
        {
            return first.Left <= second.Right && second.Left <= first.Right
                && first.Top <= second.Bottom && second.Top <= first.Bottom;
        }

        // the cell (column x, row y) lies in the cell rectangle
        internal static bool Contains(Rectangle rect, int x, int y)
        {
            return rect.Left <= x && x <= rect.Right && rect.Top <= y && y <= rect.Bottom;
        }
    }
}
