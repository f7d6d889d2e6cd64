/*
 * Mouse capture queries: whether capture is active, its point, and point containment.
 */
using System.Windows;

namespace Spire.Spreadsheet.Scroll
{
    interface ICaptureContext
    {
        bool ContainsCapturePoint(Point capturePoint);

        Point GetCapturePoint();

        bool IsCaptureActive();
    }
}
