/*
 * Builds the point list for a drawing call that starts at the surface's current position: that
 * position, mapped to device space, comes first, followed by the caller's points unchanged.
 */
using System;
using System.Drawing;

internal partial class GdiTextPainter
{
    #region private util function        
    private PointF[] PrependCurrentPoint(PointF[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException("Points");
        }
        this.Surface().GetCurrentPosition();
        PointF[] value = new PointF[points.Length + 1];
        value[0] = this.ToDevicePoint(this.Surface().GetCurrentPosition());
        Array.Copy(points, 0, value, 1, points.Length);
        return value;
    }
    #endregion             
}
