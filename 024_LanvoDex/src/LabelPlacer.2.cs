/*
 * Places a data label for an angular slice of an element. The label point lies on an ellipse inset
 * inside the plot bounds at the slice's middle angle, and an anchor point lies on a larger ellipse
 * outside them. The constructor normalizes the sweep, stores the start, middle and end angles, and
 * precomputes both ellipses; the static TryPlace builds one placer per call. When AngleMath.ajsi
 * holds for the plot width and height, the middle angle is shifted so the label's corners sit
 * evenly between start and end. Success means all four label corners lie inside the slice.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class LabelPlacer
{
    private LabelPlacer(BarElement element)
    {
        this.element = element;
        double start = element.aqmn();
        double sweep = element.aqmo();
        // A negative sweep becomes a positive one by moving the start back by it: start 90 with
        // sweep -30 becomes start 60 with sweep 30, so the end is always the start plus a
        // non-negative sweep.
        if (sweep < 0.0)
        {
            start += sweep;
            sweep = Math.Abs(sweep);
        }
        this.startAngle = AngleMath.ajsl(start);
        this.midAngle = element.aqmp();
        this.endAngle = AngleMath.ajsl(this.startAngle + sweep);
        this.innerBounds = this.GetInnerBounds();
        this.outerBounds = this.GetOuterBounds();
    }

    internal static bool TryPlace(BarElement element, out PointF labelPoint, out PointF anchorPoint)
    {
        LabelPlacer placer = new LabelPlacer(element);
        return placer.TryPlace(out labelPoint, out anchorPoint);
    }

    private bool TryPlace(out PointF labelPoint, out PointF anchorPoint)
    {
        double correction = this.GetAngleCorrection();
        labelPoint = LabelPlacer.GetPointOnEllipse(this.innerBounds, this.midAngle - correction);
        anchorPoint = LabelPlacer.GetPointOnEllipse(this.outerBounds, this.midAngle - correction);
        // Success depends only on the label point; the anchor point is returned even when the
        // label does not fit.
        return LabelPlacer.FitsInSlice(this.element, labelPoint);
    }

    private double GetAngleCorrection()
    {
        // When ajsi does not hold, the correction is 0 and the label stays exactly at midAngle.
        if (AngleMath.ajsi(this.element.aqml().Width, this.element.aqml().Height, 1.0))
        {
            PointF center = LabelPlacer.GetPointOnEllipse(this.innerBounds, this.midAngle);
            RectangleF labelBounds = LabelPlacer.GetLabelBounds(this.element, center);
            double[] cornerAngles = new double[]
            {
                LabelPlacer.GetAngle(new PointF(labelBounds.Left, labelBounds.Top), this.element.aqmk()),
                LabelPlacer.GetAngle(new PointF(labelBounds.Left, labelBounds.Bottom), this.element.aqmk()),
                LabelPlacer.GetAngle(new PointF(labelBounds.Right, labelBounds.Top), this.element.aqmk()),
                LabelPlacer.GetAngle(new PointF(labelBounds.Right, labelBounds.Bottom), this.element.aqmk())
            };
            // minimum is the smallest signed offset of any corner from the start angle, and
            // maximum the largest from the end angle. If corners are at least 10 past the start
            // and at most 30 short of the end, min is 10 and max is -30. The correction is then
            // (-30 + 10) / 2 = -10, and TryPlace uses midAngle + 10, leaving 20 of slack on each
            // side.
            double minimum = double.MaxValue;
            double maximum = double.MinValue;
            for (int i = 0; i < cornerAngles.Length; i++)
            {
                minimum = Math.Min(minimum, LabelPlacer.GetAngleDifference(this.startAngle, cornerAngles[i]));
                maximum = Math.Max(maximum, LabelPlacer.GetAngleDifference(this.endAngle, cornerAngles[i]));
            }
            return (maximum + minimum) / 2.0;
        }
        return 0.0;
    }

    private RectangleF GetInnerBounds()
    {
        RectangleF labelSize = this.element.aqmm();
        float lineWidth = this.element.aqmh();
        // A 30 by 40 label with line width 4 gives a diagonal of 50 + 2 = 52, so the inner ellipse
        // is inset 26 on every side and shrinks by 52 in width and height.
        float diagonal = (float)Math.Sqrt(labelSize.Width * labelSize.Width + labelSize.Height * labelSize.Height) + lineWidth / 2f;
        RectangleF plotBounds = this.element.aqml();
        if (AngleMath.ajsi(plotBounds.Width, plotBounds.Height, 1.0))
        {
            return new RectangleF(plotBounds.X + diagonal / 2f, plotBounds.Y + diagonal / 2f, plotBounds.Width - diagonal, plotBounds.Height - diagonal);
        }
        return new RectangleF(plotBounds.X + diagonal / 2f, plotBounds.Y + (labelSize.Height + lineWidth), plotBounds.Width - diagonal, plotBounds.Height - (labelSize.Height + lineWidth) * 2f);
    }

    private RectangleF GetOuterBounds()
    {
        RectangleF labelSize = this.element.aqmm();
        RectangleF plotBounds = this.element.aqml();
        // The outer ellipse grows by the label size plus twice the line width, split evenly: a
        // label width of 20 with line width 1 adds 11 on the left and 11 on the right.
        float growX = labelSize.Width + this.element.aqmh() * 2f;
        float growY = labelSize.Height + this.element.aqmh() * 2f;
        return new RectangleF(plotBounds.X - growX / 2f, plotBounds.Y - growY / 2f, plotBounds.Width + growX, plotBounds.Height + growY);
    }

    private static bool FitsInSlice(BarElement element, PointF point)
    {
        RectangleF labelBounds = LabelPlacer.GetLabelBounds(element, point);
        return LabelPlacer.FitsInSlice(labelBounds, element.aqmk(), element.aqmn(), element.aqmo(), element.aqmi(), element.aqmj());
    }

    private static RectangleF GetLabelBounds(BarElement element, PointF point)
    {
        AffineMatrix3 transform = element.aqmb(point, DmlChartDataLabelRenderPosition.Center);
        return transform.aliq(element.aqmm());
    }

    private static bool FitsInSlice(RectangleF bounds, PointF center, double startAngle, double sweepAngle, float radiusX, float radiusY)
    {
        PointF topLeft = new PointF(bounds.Left, bounds.Top);
        PointF bottomLeft = new PointF(bounds.Left, bounds.Bottom);
        PointF topRight = new PointF(bounds.Right, bounds.Top);
        PointF bottomRight = new PointF(bounds.Right, bounds.Bottom);
        return LabelPlacer.IsInSlice(topLeft, center, startAngle, sweepAngle, radiusX, radiusY) && LabelPlacer.IsInSlice(topRight, center, startAngle, sweepAngle, radiusX, radiusY) && LabelPlacer.IsInSlice(bottomLeft, center, startAngle, sweepAngle, radiusX, radiusY) && LabelPlacer.IsInSlice(bottomRight, center, startAngle, sweepAngle, radiusX, radiusY);
    }

    private static bool IsInSlice(PointF point, PointF center, double startAngle, double sweepAngle, float radiusX, float radiusY)
    {
        // The ellipse test runs first, so a corner outside the radii fails even for a sweep of 360
        // or more.
        if (!LabelPlacer.IsInsideEllipse(point, center, radiusX, radiusY))
        {
            return false;
        }
        double angle = LabelPlacer.GetAngle(point, center);
        if (sweepAngle < 0.0)
        {
            startAngle += sweepAngle;
            sweepAngle = Math.Abs(sweepAngle);
        }
        if (sweepAngle >= 360.0)
        {
            return true;
        }
        double start = AngleMath.ajsl(startAngle);
        double end = AngleMath.ajsl(start + sweepAngle);
        // start greater than end means the slice crosses the 0/360 boundary; with start 300 and
        // end 30, angles from 300 to 360 and from 0 to 30 pass.
        if (start > end)
        {
            if (angle >= start && angle <= 360.0)
            {
                return true;
            }
            return angle <= end;
        }
        return angle >= start && angle <= end;
    }

    private static double GetAngleDifference(double from, double to)
    {
        from = AngleMath.ajsl(from);
        to = AngleMath.ajsl(to);
        double forward = AngleMath.ajsl(to - from);
        double backward = AngleMath.ajsl(from - to);
        // The two normalized differences are compared, and the smaller one is returned, negated
        // when it is the backward one; when they are equal, the forward one wins.
        if (forward > backward)
        {
            return -backward;
        }
        return forward;
    }

    private static double GetAngle(PointF point, PointF center)
    {
        PointF offset = new PointF(point.X - center.X, point.Y - center.Y);
        double angle = AngleMath.ajsk(Math.Atan2(offset.Y, offset.X));
        return AngleMath.ajsl(angle);
    }

    private static bool IsInsideEllipse(PointF point, PointF center, float radiusX, float radiusY)
    {
        PointF offset = new PointF(point.X - center.X, point.Y - center.Y);
        return offset.X * offset.X / (radiusX * radiusX) + offset.Y * offset.Y / (radiusY * radiusY) <= 1f;
    }

    private static PointF GetPointOnEllipse(RectangleF bounds, double angle)
    {
        ArcGeometry arc = new ArcGeometry(bounds, 0.0, angle);
        return arc.anbx();
    }

    private readonly BarElement element;

    private readonly double startAngle;

    private readonly double endAngle;

    private readonly double midAngle;

    private readonly RectangleF innerBounds;

    private readonly RectangleF outerBounds;
}
