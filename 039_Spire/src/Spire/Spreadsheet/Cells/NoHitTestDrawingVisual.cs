/*
 * A drawing visual that reports no hit for point or geometry tests, so hit testing passes through
 * it to the visuals beneath.
 */
using System.Windows.Media;

namespace Spire.Spreadsheet.Cells
{
    internal class NoHitTestDrawingVisual : DrawingVisual
    {
        protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
        {
            return null;
        }

        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            return null;
        }
    }
}
