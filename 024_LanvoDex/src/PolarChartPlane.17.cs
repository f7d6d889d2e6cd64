/*
 * Lays out and draws a polar chart: category values become angles measured from the top of a
 * circle, and values become distances from its centre. ComputePoint does every mapping from data
 * to screen, and the spokes, ring polygons and labels are all built on it. ComputeBounds sets the
 * margins from how far category labels reach past the circle, and Radius, Center and the scales
 * are derived from those margins. The fields categoryFirst, the two axes, the margins and context
 * are shared state.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class PolarChartPlane : ChartPlane {
    internal PolarChartPlane(ChartAxis primaryAxis, ChartAxis secondaryAxis, ChartPlaneContext planeContext, RectangleF planeBounds, bool flag)
        : base(primaryAxis, secondaryAxis, planeContext, planeBounds) {
        Initialize(flag);
    }

    public override DmlChartPlaneType PlaneType {
        get {
            return DmlChartPlaneType.Polar;
        }
    }

    /// <summary>
    /// Half of the smaller plot side, so the circle fits in the plot area; for a 300 by 200 plot
    /// the radius is 100.
    /// </summary>
    internal float Radius {
        get {
            if (PlotWidth() > PlotHeight()) {
                return PlotHeight() / 2;
            } else {
                return PlotWidth() / 2;
            }
        }
    }

    private float LabelSpacing {
        get {
            // Pixel distance between neighbouring value ticks along a spoke; five ticks on a
            // radius of 100 gives 25.
            return Radius / (valueAxis.MajorTicks().Length - 1);
        }
    }

    private int LabelInterval {
        get {
            return SeriesMath.ComputeInterval(LabelSpacing, valueAxis.TextFormat(), context);
        }
    }

    private float RadialScale {
        get {
            return Radius / valueAxis.Range();
        }
    }

    private float AngleScale {
        get {
            // Degrees per category unit, so the whole category range spans one full turn; a range
            // of 4 gives 90.
            return 360.0f / categoryAxis.Range();
        }
    }

    public override PointF GetPoint(float x, float y) {
        float angle, radius;

        // categoryFirst decides which incoming coordinate is the angle and which is the radius.
        angle = categoryFirst ? x : y;
        radius = categoryFirst ? y : x;

        return ComputePoint(angle, radius);
    }

    private PointF ComputePoint(float angleValue, float radiusValue) {
        PointF p;
        RectangleF rect;
        ArcShape arc;
        float tA, rA;

        // Values are offset by each axis minimum so that the minimum lands at angle zero and at
        // the centre.
        angleValue -= categoryAxis.Minimum();
        radiusValue -= valueAxis.Minimum();

        // A zero radius returns the centre directly, without building an arc on a zero-size
        // rectangle.
        if (MathHelper.IsZero(radiusValue)) {
            return Center();
        }

        tA = angleValue * AngleScale;
        rA = radiusValue * RadialScale;
        p = Center();
        rect = new RectangleF(p.X - rA, p.Y - rA, rA * 2, rA * 2);
        // The sweep starts at -90 degrees, which puts angle zero at the top; with AngleScale 90
        // and angle offset 1, the end point lies a quarter turn from the top.
        arc = new ArcShape(rect, -90, tA);
        return arc.EndPoint();
    }

    public override PointF Center() {
        return new PointF(leftMargin + PlotWidth() / 2.0f, topMargin + PlotHeight() / 2.0f);
    }

    protected override void LayoutSeries() {
        PointF c;
        PointF p;

        c = Center();

        foreach (DataPoint val in categoryAxis.MajorTicks()) {
            // Each spoke runs from the centre to the value maximum, which is the outer ring.
            p = ComputePoint(val.Value(), valueAxis.Maximum());

            DrawLine(c, p, valueAxis.Format());
            PlaceLabel(val, false);
        }
    }

    protected override void DrawItems() {
        int cat = 0;

        for (int i = 0; i < valueAxis.MajorTicks().Length; i++) {
            // Only every LabelInterval-th value tick gets a label; cat counts in step with i.
            if (cat % LabelInterval == 0) {
                PlaceLabel(valueAxis.MajorTicks()[cat], true);
            }
            cat++;
        }
    }

    protected override void DrawLabel(DataPoint point, bool isValueAxis) {
        ChartText text;
        PointF c, b;
        float x, y, z;

        ChartAxis axis;

        if (isValueAxis) {
            axis = valueAxis;
        } else {
            axis = categoryAxis;
        }

        if (isValueAxis) {
            // Value labels use the category maximum, a full 360-degree sweep, so they sit on the
            // top spoke at each tick's radius.
            x = categoryAxis.Maximum();
            y = point.Value();
        } else {
            x = point.Value();
            y = valueAxis.Maximum();
        }

        b = ComputePoint(x, y);
        c = b;

        text = point.CreateText(context.Graphics(), axis.TextFormat(), axis.Format(), context);

        if (isValueAxis) {
            // The value label goes left of the spoke, with its right edge valueLabelGap away, and
            // is centred vertically on the tick.
            c = new PointF(b.X - (text.Bounds().Width + valueLabelGap), b.Y - text.Bounds().Height / 2.0f);
        } else {
            z = (point.Value() - categoryAxis.Minimum()) * AngleScale;

            // Category labels are placed by quadrant: above at 0, to the right for 0 to 180, below
            // at 180, to the left for 180 to 360; any other angle, 360 included, leaves the text
            // anchored at the spoke end.
            if (z == 0.0f) {
                c = new PointF(b.X - text.Bounds().Width / 2.0f, b.Y - (text.Bounds().Height + labelGap));
            } else if (z > 0.0f && z < 180.0f) {
                c = new PointF(b.X + labelGap, b.Y - text.Bounds().Height / 2.0f);
            } else if (z == 180.0f) {
                c = new PointF(b.X - text.Bounds().Width / 2.0f, b.Y + labelGap);
            } else if (z > 180.0f && z < 360.0f) {
                c = new PointF(b.X - text.Bounds().Width - labelGap, b.Y - text.Bounds().Height / 2.0f);
            }
        }

        text.Element().Transform().Translate(c.X, c.Y);
        context.Elements().Add((ChartElement)text.Element());
    }

    protected override void Reset() {
        return;
    }

    protected override void DrawBranches() {
        // Minor rings are drawn before major ones, so major rings are added after them.
        if (valueAxis.MinorGridlines() != null) {
            DrawBranchLines(false);
        }

        if (valueAxis.MajorGridlines() != null) {
            DrawBranchLines(true);
        }
    }

    private void DrawBranchLines(bool major) {
        DataPoint[] ar;
        TextStyle items;
        DataPoint val;
        PointF[] ptArray;
        float a;

        if (major) {
            ar = valueAxis.MajorTicks();
            items = valueAxis.MajorGridlines();
        } else {
            ar = valueAxis.MinorTicks();
            items = valueAxis.MinorGridlines();
        }

        foreach (DataPoint valq in ar) {
            // One polygon vertex per category tick, all at the same value, gives a ring shaped
            // like a web rather than a circle.
            ptArray = new PointF[categoryAxis.MajorTicks().Length];

            for (int i = 0; i < categoryAxis.MajorTicks().Length; i++) {
                val = categoryAxis.MajorTicks()[i];
                a = (val.Value());
                ptArray[i] = ComputePoint(a, valq.Value());
            }
            DrawPolygon(ptArray, items, major);
        }
    }

    protected override void ComputeBounds() {
        float angle, r, top, side;
        double angleInRadian;
        RectangleF rect = default;
        float leftOfRect = default;
        DataPoint val;
        ChartText text;

        // The top margin is set to one text line plus the gap, which leaves room for the label at
        // angle zero.
        top = textHeight + labelGap;
        topMargin = top;

        for (int i = 0; i < categoryAxis.MajorTicks().Length; i++) {
            val = categoryAxis.MajorTicks()[i];
            angle = (val.Value() - categoryAxis.Minimum()) * AngleScale;
            angleInRadian = MathHelper.ToRadians(angle);

            text = val.CreateText(context.Graphics(), categoryAxis.TextFormat(), categoryAxis.Format(), context);
            rect = text.Bounds();
            leftOfRect = rect.Width + labelGap;

            if (angle == 0.0f || angle == 180.0f) {
                // A label centred on the top or bottom spoke widens both side margins when half
                // its width exceeds the radius.
                leftMargin = Math.Max(leftMargin, leftOfRect / 2.0f - Radius);
                rightMargin = Math.Max(rightMargin, leftOfRect / 2.0f - Radius);
            }

            // The label width minus the horizontal room between its anchor and the circle's side;
            // for example, a label at 90 degrees has no room at all.
            side = leftOfRect - (Radius - (float)Math.Abs(Math.Sin(angleInRadian)) * Radius);

            if (angle > 0.0f && angle < 180.0f) {
                rightMargin = Math.Max(rightMargin, side);
            } else if (angle > 180.0f && angle < 360.0f) {
                leftMargin = Math.Max(leftMargin, side);
            }

            // The bottom need is the label height less the vertical distance from the anchor to
            // the bottom of the circle; at 180 degrees that distance is zero.
            r = top - (Radius + (float)Math.Cos(angleInRadian) * Radius);
            bottomMargin = Math.Max(bottomMargin, r);
        }

        BalanceMargins();
    }

    private void BalanceMargins() {
        float fontScale, markerScale;

        fontScale = (bounds.Width - (Radius * 2.0f)) / 2.0f;
        markerScale = (bounds.Height - (Radius * 2.0f)) / 2.0f;

        // When both margins on an axis are smaller than the leftover space, that space is split
        // evenly so the circle is centred; otherwise the computed margins are kept.
        if (leftMargin < fontScale && rightMargin < fontScale) {
            leftMargin = fontScale;
            rightMargin = fontScale;
        }

        if (topMargin < markerScale && bottomMargin < markerScale) {
            topMargin = markerScale;
            bottomMargin = markerScale;
        }
    }
}
