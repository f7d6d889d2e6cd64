/*
 * Draws the normal cell content and, when the cell value is a bool, overlays a thin black expander
 * box. The box always has a horizontal bar, and gets a vertical bar as well when the value is
 * false (collapsed).
 */
using System.Windows.Media;
using System.Windows;
using Spire.Spreadsheet.Cells;
namespace Spire.Spreadsheet.Grid
{
    internal class SpreadDataCellExpandRenderer : SpreadCellRendererBase
    {
        public SpreadDataCellExpandRenderer() { }
        protected override void DrawCell(DrawingContext dc, RenderCellArgs e, GridRenderStyleInfo info)
        {
            base.DrawCell(dc, e, info);

            // Non-bool values get only the base drawing.
            if (info.CellValue is bool)
            {
                var isExpanded = (bool)info.CellValue;
                Rect cellRect = e.CellRect;
                // The box starts a quarter of the cell width from the left and 3 units below the
                // top. num3 and num4 are half its width and height, so it is 10 by 10; for a
                // 40-wide cell the box spans x from left+10 to left+20.
                double num2 = cellRect.Width / 4; int num = 3; int num3 = 5; int num4 = 5;
                Point point = new Point(cellRect.Left + num2, cellRect.Top + num);
                PathGeometry geometry = new PathGeometry(); PathFigure pathFigure = new PathFigure();
                pathFigure.StartPoint = new Point(point.X, point.Y);
                pathFigure.IsClosed = false; pathFigure.IsFilled = false;
                PolyLineSegment lineSegment = new PolyLineSegment(new Point[] { new Point(point.X + (2 * num3), point.Y), new Point(point.X + (2 * num3), point.Y + (2 * num4)),
                new Point(point.X, point.Y + (2 * num4)), new Point(point.X, point.Y) }, true);
                pathFigure.Segments.Add(lineSegment);
                // Unstroked segments move the pen without drawing, so the bar is not joined to the
                // box outline; the bar then runs across the middle from x+2.5 to x+7.5 at y+5.
                lineSegment = new PolyLineSegment(new Point[] { new Point(point.X, point.Y), new Point(point.X + 0.5 * num3, point.Y + num4) }, false);
                pathFigure.Segments.Add(lineSegment);
                lineSegment = new PolyLineSegment(new Point[] { new Point(point.X + 0.5 * num3, point.Y + num4), new Point(point.X + 1.5 * num3, point.Y + num4) }, true);
                pathFigure.Segments.Add(lineSegment);
                if (!isExpanded)
                {
                    // Collapsed adds a vertical bar at x+5 from y+2.5 to y+7.5, turning the minus
                    // into a plus.
                    lineSegment = new PolyLineSegment(new Point[] { new Point(point.X + 1.5 * num3, point.Y + num4), new Point(point.X + num3, point.Y + 0.5 * num4) }, false);
                    pathFigure.Segments.Add(lineSegment);
                    lineSegment = new PolyLineSegment(new Point[] { new Point(point.X + num3, point.Y + 0.5 * num4), new Point(point.X + num3, point.Y + 1.5 * num4) }, true);
                    pathFigure.Segments.Add(lineSegment);
                }
                geometry.Figures.Add(pathFigure);
                // No fill brush is given, so only the outline is drawn, with a 0.45-wide pen.
                dc.DrawGeometry(null, new Pen(Brushes.Black, 0.45), geometry);
            }

        }
    }
}
