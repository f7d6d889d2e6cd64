/*
 * Works out where a data label goes around a sector of an elliptical plot. The constructor
 * normalizes the sector's angles and derives two ellipses: an inner one shrunk by the label's size
 * and an outer one grown by it. TryPlace takes both points at rotation minus an angle offset,
 * which shifts the label so its corners sit evenly against the sector's edges. It then reports
 * whether the label, placed with the Center position at the inner point, lies wholly inside the
 * sector.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class LabelPlacer
{
    private readonly LabelPlacer2 source;
    private readonly double startAngle;
    private readonly double endAngle;
    private readonly double rotation;
    private readonly RectangleF innerBounds;
    private readonly RectangleF outerBounds;

    private LabelPlacer(LabelPlacer2 source)
    {
        this.source = source;

        double start = source.StartAngle;
        double sweep = source.SweepAngle;

        // A negative sweep is turned into a forward one over the same arc: start 30 with sweep -60
        // becomes start -30 with sweep 60.
        if (sweep < 0d)
        {
            start += sweep;
            sweep = Math.Abs(sweep);
        }

        startAngle = AngleMath.ajrj(start);
        rotation = source.Rotation;
        endAngle = AngleMath.ajrj(startAngle + sweep);
        innerBounds = CalculateInnerBounds();
        outerBounds = CalculateOuterBounds();
    }

    internal static bool TryPlace(LabelPlacer2 source, out PointF innerPoint, out PointF outerPoint)
    {
        LabelPlacer placer = new LabelPlacer(source);
        return placer.TryPlace(out innerPoint, out outerPoint);
    }

    private bool TryPlace(out PointF innerPoint, out PointF outerPoint)
    {
        double offset = CalculateAngleOffset();

        innerPoint = GetPointOnEllipse(innerBounds, rotation - offset);
        outerPoint = GetPointOnEllipse(outerBounds, rotation - offset);

        // Only the inner point is tested; the outer point is returned whatever the result.
        return FitsInSector(source, innerPoint);
    }

    private double CalculateAngleOffset()
    {
        RectangleF plotBounds = source.PlotBounds;

        // No offset is applied when AngleMath.ajrg rejects the plot's width and height; the same
        // test also picks the shape of the inner bounds.
        if (!AngleMath.ajrg(plotBounds.Width, source.PlotBounds.Height, 1d))
            return 0d;

        PointF point = GetPointOnEllipse(innerBounds, rotation);
        RectangleF labelRect = GetLabelRect(source, point);

        // These are the corner angles of the label placed at rotation on the inner ellipse,
        // measured about the plot centre.
        double[] cornerAngles = new double[]
        {
            GetAngle(new PointF(labelRect.Left, labelRect.Top), source.PlotCenter),
            GetAngle(new PointF(labelRect.Left, labelRect.Bottom), source.PlotCenter),
            GetAngle(new PointF(labelRect.Right, labelRect.Top), source.PlotCenter),
            GetAngle(new PointF(labelRect.Right, labelRect.Bottom), source.PlotCenter)
        };

        double minDelta = double.MaxValue;
        double maxDelta = double.MinValue;

        for (int i = 0; i < cornerAngles.Length; i++)
        {
            minDelta = Math.Min(minDelta, GetAngleDelta(startAngle, cornerAngles[i]));
            maxDelta = Math.Max(maxDelta, GetAngleDelta(endAngle, cornerAngles[i]));
        }

        // minDelta is the least signed turn from the start angle to a corner, and maxDelta is the
        // greatest from the end angle. Their mean balances the label: for example, 10 and -20 give
        // an offset of -5.
        return (maxDelta + minDelta) / 2d;
    }

    private RectangleF CalculateInnerBounds()
    {
        RectangleF labelBounds = source.LabelBounds;
        float padding = source.LabelPadding;
        // This is the label diagonal plus half the padding: a 30x40 label with padding 4 gives 52,
        // which shrinks the plot by 26 on each side.
        float diagonal = (float)Math.Sqrt(labelBounds.Width * labelBounds.Width + labelBounds.Height * labelBounds.Height) + padding / 2f;
        RectangleF plotBounds = source.PlotBounds;

        if (AngleMath.ajrg(plotBounds.Width, plotBounds.Height, 1d))
            return new RectangleF(plotBounds.X + diagonal / 2f, plotBounds.Y + diagonal / 2f, plotBounds.Width - diagonal, plotBounds.Height - diagonal);

        // Otherwise only the width shrinks by the diagonal. The height loses the label height plus
        // the padding on each side, 44 per side in the same example.
        return new RectangleF(plotBounds.X + diagonal / 2f, plotBounds.Y + (labelBounds.Height + padding),
                              plotBounds.Width - diagonal, plotBounds.Height - (labelBounds.Height + padding) * 2f);
    }

    private RectangleF CalculateOuterBounds()
    {
        RectangleF labelBounds = source.LabelBounds;
        RectangleF plotBounds = source.PlotBounds;
        float width = labelBounds.Width + source.LabelPadding * 2f;
        float height = labelBounds.Height + source.LabelPadding * 2f;

        // Grows the plot by half the padded label size on each side: a 30x40 label with padding 4
        // adds 19 left and right and 24 top and bottom.
        return new RectangleF(plotBounds.X - width / 2f, plotBounds.Y - height / 2f, plotBounds.Width + width, plotBounds.Height + height);
    }

    private static bool FitsInSector(LabelPlacer2 source, PointF point)
    {
        RectangleF labelRect = GetLabelRect(source, point);
        // The raw StartAngle and SweepAngle are passed, since IsPointInSector normalizes them
        // itself. The half plot sizes act as the ellipse radii.
        return IsRectInSector(labelRect, source.PlotCenter, source.StartAngle, source.SweepAngle, source.HalfPlotWidth, source.HalfPlotHeight);
    }

    private static RectangleF GetLabelRect(LabelPlacer2 source, PointF point)
    {
        TransformMatrix offset = source.ComputeLabelOffset(point, DmlChartDataLabelRenderPosition.Center);
        return offset.alhv(source.LabelBounds);
    }

    private static bool IsRectInSector(RectangleF rect, PointF center, double start, double sweep, float radiusX, float radiusY)
    {
        PointF topLeft = new PointF(rect.Left, rect.Top);
        PointF bottomLeft = new PointF(rect.Left, rect.Bottom);
        PointF topRight = new PointF(rect.Right, rect.Top);
        PointF bottomRight = new PointF(rect.Right, rect.Bottom);

        // Every corner must lie inside, and the check stops at the first corner outside.
        if (!IsPointInSector(topLeft, center, start, sweep, radiusX, radiusY))
            return false;

        if (!IsPointInSector(bottomLeft, center, start, sweep, radiusX, radiusY))
            return false;

        if (!IsPointInSector(topRight, center, start, sweep, radiusX, radiusY))
            return false;

        return IsPointInSector(bottomRight, center, start, sweep, radiusX, radiusY);
    }

    private static bool IsPointInSector(PointF point, PointF center, double start, double sweep, float radiusX, float radiusY)
    {
        if (!IsPointInEllipse(point, center, radiusX, radiusY))
            return false;

        double angle = GetAngle(point, center);

        if (sweep < 0d)
        {
            start += sweep;
            sweep = Math.Abs(sweep);
        }

        // A sweep of 360 or more accepts any point already inside the ellipse.
        if (sweep >= 360d)
            return true;

        double from = AngleMath.ajrj(start);
        double to = AngleMath.ajrj(from + sweep);

        // This is a wrapped range, for example from 300 to 30: angle 350 passes the first test and
        // 10 passes the second, while 100 fails both.
        if (from > to)
        {
            if (angle >= from && angle <= 360d)
                return true;

            return angle <= to;
        }

        if (!(angle >= from))
            return false;

        return angle <= to;
    }

    private static double GetAngleDelta(double from, double to)
    {
        from = AngleMath.ajrj(from);
        to = AngleMath.ajrj(to);

        double forward = AngleMath.ajrj(to - from);
        double backward = AngleMath.ajrj(from - to);

        // Returns the shorter way round, with forward as positive and backward as negative.
        if (forward > backward)
            return -backward;

        return forward;
    }

    private static double GetAngle(PointF point, PointF center)
    {
        PointF delta = new PointF(point.X - center.X, point.Y - center.Y);
        // Math.Atan2 yields radians; the value is passed through ajri and then ajrj.
        double degrees = AngleMath.ajri(Math.Atan2(delta.Y, delta.X));
        return AngleMath.ajrj(degrees);
    }

    private static bool IsPointInEllipse(PointF point, PointF center, float radiusX, float radiusY)
    {
        PointF delta = new PointF(point.X - center.X, point.Y - center.Y);
        // Points on the ellipse boundary count as inside.
        return delta.X * delta.X / (radiusX * radiusX) + delta.Y * delta.Y / (radiusY * radiusY) <= 1f;
    }

    private static PointF GetPointOnEllipse(RectangleF bounds, double angle)
    {
        // The point is the end of an EllipseArc over bounds, built with 0 and angle.
        EllipseArc arc = new EllipseArc(bounds, 0d, angle);
        return arc.GetPointAtEnd();
    }
}
