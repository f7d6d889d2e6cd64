/*
 * Lays out and draws a polar chart plane in which lra supplies angle values and lrb radius values.
 * ValueToPoint is the one mapping from an angle value and a radius value to a point, and series,
 * labels and grid lines all use it. LayoutAxes grows the margins lqw, lqx, lqy and lqz from label
 * sizes, and ClampMargins then equalizes them where space allows. GetCenter reads lqw and lqy,
 * while Radius reads ᜯ() and lri().
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : ChartPlaneBase
{
    internal PolarChartPlane(GroupSeriesView A_0, RenderContext3 A_1, System.Drawing.RectangleF A_2, bool A_3) : base(A_0.ᜀ(), A_0.ᜁ(), A_1, A_2, A_3)
    {
        ᜱ();
    }
    public override System.Drawing.PointF ToPolarPoint(float A_0, float A_1)
    {
        // When lrc is set, A_0 is the angle value and A_1 the radius value; otherwise they are
        // swapped.
        float angleValue = lrc ? A_0 : A_1;
        float radiusValue = lrc ? A_1 : A_0;
        return ValueToPoint(angleValue, radiusValue);
    }
    private System.Drawing.PointF ValueToPoint(float A_0, float A_1)
    {
        // Each value is shifted by its axis's ᜬ().ᜋ(), so that value maps to angle zero or radius
        // zero.
        A_0 -= lra.ᜬ().ᜋ();
        A_1 -= lrb.ᜬ().ᜋ();
        // When MathUtil.ᜀ holds for the shifted radius value, the arc is skipped and the center is
        // returned.
        if (MathUtil.ᜀ((double)A_1))
        {
            return GetCenter();
        }
        // For example, with an AngleStep of 60 a shifted angle value of 2 sweeps 120 degrees.
        float angle = A_0 * AngleStep();
        float radius = A_1 * ValueScale();
        System.Drawing.PointF pointF = GetCenter();
        System.Drawing.RectangleF rect = new System.Drawing.RectangleF(pointF.X - radius, pointF.Y - radius, radius * 2f, radius * 2f);
        // The arc lies on a square of side 2·radius around the center and starts at -90 degrees;
        // its end point is the result.
        EllipticalArc2 arc = new EllipticalArc2(rect, -90d, angle);
        return arc.EndPoint();
    }
    public override System.Drawing.PointF GetCenter()
    {
        return new System.Drawing.PointF(lqw + ᜯ() / 2f, lqy + lri() / 2f);
    }
    protected override ShapeGroup2 BuildSeries()
    {
        PointF centerPoint = GetCenter();
        ShapeGroup2 eventPath = new ShapeGroup2();
        lrd.ᜀ(eventPath);
        DataPoint2[] points = lra.ᜬ().ᜇ();
        // For each lra category, ᜀ receives the center, the point at radius lrb.ᜬ().ᜈ() and
        // lrb.ᜅ(), and then ᜁ(item, false) runs.
        for (int index = 0; index < points.Length; index++)
        {
            DataPoint2 item = points[index];
            PointF indexToPoint = ValueToPoint(item.ᜀ(), lrb.ᜬ().ᜈ());
            ᜀ(centerPoint, indexToPoint, lrb.ᜅ());
            ᜁ(item, false);
        }
        lrd.ᜂ();
        return eventPath;
    }
    protected override ShapeGroup2 BuildDataPoints()
    {
        ShapeGroup2 eventPath = new ShapeGroup2();
        lrd.ᜀ(eventPath);
        for (int num = 0; num < lrb.ᜬ().ᜇ().Length; num++)
        {
            // Only every LabelInterval-th radial value is passed on: with an interval of 2, that
            // is indices 0, 2, 4 and so on.
            if (num % LabelInterval() == 0)
            {
                ᜁ(lrb.ᜬ().ᜇ()[num], true);
            }
        }
        lrd.ᜂ();
        return eventPath;
    }
    protected override void DrawDataLabel(DataPoint2 A_0, bool A_1)
    {
        // When A_1 is true, an lrb value label is placed along angle lra.ᜬ().ᜈ(); when false, a
        // category label is placed at radius lrb.ᜬ().ᜈ().
        ChartAxis axis = A_1 ? lrb : lra;
        float angleValue = A_1 ? lra.ᜬ().ᜈ() : A_0.ᜀ();
        float radiusValue = A_1 ? A_0.ᜀ() : lrb.ᜬ().ᜈ();
        PointF anchor = ValueToPoint(angleValue, radiusValue);
        PointF location = anchor;
        PlacedShape label = A_0.ᜀ(lrd.ᜈ(), axis.lus(), axis.ᜅ(), lrd);
        if (A_1)
        {
            RectangleF bounds = label.Bounds();
            location = new PointF(anchor.X - (bounds.Width + lrb.ᜆ()), anchor.Y - bounds.Height / 2f);
        }
        else
        {
            float angle = (A_0.ᜀ() - lra.ᜬ().ᜋ()) * AngleStep();
            // A sweep of 0 puts the label centered above, 0 to 180 to the right, 180 centered
            // below and 180 to 360 to the left, each lra.ᜆ() away; any other angle leaves it on
            // the anchor.
            if (angle == 0f)
            {
                RectangleF bounds = label.Bounds();
                location = new PointF(anchor.X - bounds.Width / 2f, anchor.Y - (bounds.Height + lra.ᜆ()));
            }
            else if (angle > 0f && angle < 180f)
            {
                RectangleF bounds = label.Bounds();
                location = new PointF(anchor.X + lra.ᜆ(), anchor.Y - bounds.Height / 2f);
            }
            else if (angle == 180f)
            {
                RectangleF bounds = label.Bounds();
                location = new PointF(anchor.X - bounds.Width / 2f, anchor.Y + lra.ᜆ());
            }
            else if (angle > 180f && angle < 360f)
            {
                RectangleF bounds = label.Bounds();
                location = new PointF(anchor.X - bounds.Width - lra.ᜆ(), anchor.Y - bounds.Height / 2f);
            }
        }
        label.Content().ᜀ().ᜀ(location.X, location.Y);
        lrd.ᜅ().ᜁ((ContentElement)label.Content());
    }
    protected override void ResetLayout()
    {
    }
    protected override void RenderLayers()
    {
        // Grid lines for lrb.ᜧ() use the ᜊ() values and those for lrb.lum() use the ᜇ() values; a
        // null group is skipped.
        if (lrb.ᜧ() != null)
        {
            DrawGridLines(false);
        }
        if (lrb.lum() != null)
        {
            DrawGridLines(true);
        }
    }
    private void DrawGridLines(bool A_0)
    {
        DataPoint2[] values = A_0 ? lrb.ᜬ().ᜇ() : lrb.ᜬ().ᜊ();
        AxisGroup lines = A_0 ? lrb.lum() : lrb.ᜧ();
        for (int index = 0; index < values.Length; index++)
        {
            DataPoint2 value = values[index];
            // Each value gives a polygon with one vertex per lra category, so five categories give
            // a pentagon.
            System.Drawing.PointF[] polygon = new System.Drawing.PointF[lra.ᜬ().ᜇ().Length];
            for (int pointIndex = 0; pointIndex < lra.ᜬ().ᜇ().Length; pointIndex++)
            {
                DataPoint2 item = lra.ᜬ().ᜇ()[pointIndex];
                polygon[pointIndex] = ValueToPoint(item.ᜀ(), value.ᜀ());
            }
            ᜁ(polygon, lines, A_0);
        }
    }
    protected override void LayoutAxes()
    {
        // lqy starts at label height plus gap, while the other margins only grow through Math.Max.
        float labelHeight = lra.lux() + lra.ᜆ();
        lqy = labelHeight;
        DataPoint2[] points = lra.ᜬ().ᜇ();
        for (int index = 0; index < points.Length; index++)
        {
            DataPoint2 item = points[index];
            float angle = (item.ᜀ() - lra.ᜬ().ᜋ()) * AngleStep();
            double radians = MathUtil.ᜅ(angle);
            PlacedShape label = item.ᜀ(lrd.ᜈ(), lra.lus(), lra.ᜅ(), lrd);
            RectangleF bounds = label.Bounds();
            float width = bounds.Width + lra.ᜆ();
            if (angle == 0f || angle == 180f)
            {
                // Labels at 0 or 180 degrees are centered, so half their width beyond Radius
                // widens both side margins.
                lqw = Math.Max(lqw, width / 2f - Radius());
                lqx = Math.Max(lqx, width / 2f - Radius());
            }
            // The label width beyond the room left by |sin|·Radius is the overflow: with Radius
            // 100, 90 degrees gives the full width and 30 degrees gives the width minus 50.
            float overflow = width - (Radius() - (float)Math.Abs(Math.Sin(radians)) * Radius());
            if (angle > 0f && angle < 180f)
            {
                lqx = Math.Max(lqx, overflow);
            }
            else if (angle > 180f && angle < 360f)
            {
                lqw = Math.Max(lqw, overflow);
            }
            // At 180 degrees cos is -1, so the whole labelHeight goes to lqz.
            float bottom = labelHeight - (Radius() + (float)Math.Cos(radians) * Radius());
            lqz = Math.Max(lqz, bottom);
        }
        ClampMargins();
    }
    private void ClampMargins()
    {
        if (Radius() < 0f)
        {
            lqw = 0f;
            lqx = 0f;
            lqy = 0f;
            lqz = 0f;
        }
        RectangleF bounds = lre;
        // This is the spare room on each side of the 2·Radius square within lre: a width of 300
        // with Radius 100 gives 50, so margins of 20 and 30 both become 50.
        float width = (bounds.Width - Radius() * 2f) / 2f;
        RectangleF bounds2 = lre;
        float height = (bounds2.Height - Radius() * 2f) / 2f;
        // The margins are equalized only when both opposite margins are below the spare room.
        if (lqw < width && lqx < width)
        {
            lqw = width;
            lqx = width;
        }
        if (lqy < height && lqz < height)
        {
            lqy = height;
            lqz = height;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal float Radius()
    {
        // Half the smaller of ᜯ() and lri().
        if (!(ᜯ() > lri()))
        {
            return ᜯ() / 2f;
        }
        return lri() / 2f;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float ValueStep()
    {
        return Radius() / (lrb.ᜬ().ᜇ().Length - 1);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private int LabelInterval()
    {
        return ChartGeometry.ᜀ(ValueStep(), lrb.lus(), lrd);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float ValueScale()
    {
        // A shifted value equal to lrb.ᜬ().ᜅ() reaches the full Radius.
        return Radius() / lrb.ᜬ().ᜅ();
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float AngleStep()
    {
        // For example, a lra.ᜬ().ᜅ() of 6 gives 60 degrees per value.
        return 360f / lra.ᜬ().ᜅ();
    }
}
