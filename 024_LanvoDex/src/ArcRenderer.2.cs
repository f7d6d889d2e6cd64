/*
 * Appends an elliptical arc to an element so that the arc begins at the render state's current
 * point. Axis lengths and angles are converted with the state's units, and the ellipse centre is
 * placed so that the start angle falls on the current point. An ArcGeometry is then built from the
 * bounding box and the angles in degrees, and the current point moves to the arc's end.
 */
using System;
using System.Drawing;

internal class ArcRenderer : RendererBase
{
    internal Focus MajorAxis { get; set; }

    internal Focus MinorAxis { get; set; }

    internal Angle StartAngle { get; set; }

    internal Angle SweepAngle { get; set; }

    public void DrawArc(RenderState context, ElementWrapper element)
    {
        // An axis shorter than one unit in either direction draws nothing and leaves the current
        // point unchanged.
        if (Math.Abs(MajorAxis.Value(context.Units())) < 1d || Math.Abs(MinorAxis.Value(context.Units())) < 1d)
        {
            return;
        }
        double start = StartAngle.Radians(context.Units());
        double sweep = SweepAngle.Radians(context.Units());
        PointF current = context.CurrentPoint();
        double radiusY = context.ToPixels(MajorAxis, false);
        double radiusX = context.ToPixels(MinorAxis, true);
        // Turns the start angle into the ellipse's parametric angle, because atan2(sinθ/ry,
        // cosθ/rx) gives tan t = rx·tanθ/ry; when the radii are equal, the angle is unchanged.
        double angle = Math.Atan2(1d / radiusY * Math.Sin(start), 1d / radiusX * Math.Cos(start));
        // The centre sits one radius back from the current point along that angle, so the arc's
        // start lands on the current point; it is rounded to whole pixels.
        double centerX = Math.Round(current.X - radiusX * Math.Cos(angle));
        double centerY = Math.Round(current.Y - radiusY * Math.Sin(angle));
        double left = centerX - radiusX;
        double top = centerY - radiusY;
        RectangleF bounds = new RectangleF((float)left, (float)top, (float)(radiusX * 2d), (float)(radiusY * 2d));
        ArcGeometry geometry = new ArcGeometry(bounds, ColorMath.ToDegrees(start), ColorMath.ToDegrees(sweep));
        element.AddGeometry(geometry);
        context.SetCurrentPoint(geometry.EndPoint());
    }
}
