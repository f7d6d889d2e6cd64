/*
 * Maps category and value pairs onto a circle: a category becomes an angle and a value becomes a
 * distance from the centre, both measured from each axis's minimum. The radius is half the smaller
 * plot dimension. MeasureLayout widens the margins so category labels around the rim fit, then
 * CenterPlot may centre the circle. Spokes, value tick labels, category labels and polygon
 * gridlines all go through ToPolar, so they share one geometry.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing;
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Models.Ofd;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.Axes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.Components;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.Groups;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.Series;
using LanvoDex.General.Paper.Drawing.Rendering.Fonts;
using LanvoDex.Graphics;
using LanvoDex.Utilities;
class PolarChartPlane : ChartPlane {
    internal PolarChartPlane(ChartAxis category, ChartAxis value, ChartLayout chartLayout, RectangleF area, bool categoryFirst) : base(category, value, chartLayout, area) {
        Initialize(categoryFirst);
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneKind() {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// Uses the smaller side so the circle fits. For example, a 300 by 200 plot gives a radius of
    /// 100.
    /// </summary>
    internal float Radius() {
        if (PlotWidth() > PlotHeight()) {
            return PlotHeight() / 2;
        }
        return PlotWidth() / 2;
    }

    /// <summary>
    /// Screen distance between value ticks. For example, 5 value points and a radius of 100 give
    /// 100 / 4 = 25.
    /// </summary>
    private float TickSpacing() {
        return Radius() / (valueAxis.Points().Length - 1);
    }

    private int LabelStep() {
        return RadialMath.LabelInterval(TickSpacing(), valueAxis.NumberFormat(), layout);
    }

    private float RadiusPerUnit() {
        return Radius() / valueAxis.Range();
    }

    /// <summary>
    /// The whole category range spans one full turn. For example, a range of 4 gives 90 degrees per
    /// unit.
    /// </summary>
    private float DegreesPerUnit() {
        return 360f / categoryAxis.Range();
    }

    public override PointF NormalizePoint(float x, float y) {
        float categoryValue;
        float levelValue;
        // categoryOnX decides which incoming coordinate is the category and which is the value.
        if (categoryOnX) {
            categoryValue = x;
            levelValue = y;
        } else {
            categoryValue = y;
            levelValue = x;
        }
        return ToPolar(categoryValue, levelValue);
    }

    private PointF ToPolar(float categoryValue, float levelValue) {
        // Shifting by the minimums puts the category minimum at angle 0 and the value minimum at
        // the centre.
        categoryValue = categoryValue - categoryAxis.Minimum();
        levelValue = levelValue - valueAxis.Minimum();
        // A zero level returns the centre directly instead of building a circle with no size.
        if (FloatMath.IsZero(levelValue)) {
            return Center();
        }
        float angle = categoryValue * DegreesPerUnit();
        float distance = levelValue * RadiusPerUnit();
        PointF center = Center();
        // A circle of the computed distance around the centre is built. The point is the end of an
        // arc that starts at -90 degrees and sweeps the computed angle.
        RectangleF circle = new RectangleF(center.X - distance, center.Y - distance, distance * 2, distance * 2);
        EllipseArc arc = new EllipseArc(circle, -90, angle);
        return arc.EndPoint();
    }

    public override PointF Center() {
        return new PointF(marginLeft + PlotWidth() / 2, marginTop + PlotHeight() / 2);
    }

    protected override void DrawSpokes() {
        PointF center = Center();
        // Each category point gets a spoke out to the value maximum, which lies on the rim, plus
        // its label.
        foreach (DataPoint point in categoryAxis.Points()) {
            PointF end = ToPolar(point.Value(), valueAxis.Maximum());
            DrawLine(center, end, valueAxis.Format());
            DrawTickLabel(point, false);
        }
    }

    protected override void DrawSeries() {
        // Only value tick labels are drawn here, one every LabelStep points. For example, a step
        // of 2 labels indices 0, 2 and 4.
        for (int i = 0; i < valueAxis.Points().Length; i++) {
            if (i % LabelStep() != 0) {
                continue;
            }
            DrawTickLabel(valueAxis.Points()[i], true);
        }
    }

    protected override void DrawPointLabel(DataPoint point, bool isValueLabel) {
        ChartAxis axis = isValueLabel ? valueAxis : categoryAxis;
        // Value labels sit on the spoke at the category maximum, while category labels sit on the
        // rim at the value maximum.
        float categoryValue = isValueLabel ? categoryAxis.Maximum() : point.Value();
        float levelValue = isValueLabel ? point.Value() : valueAxis.Maximum();
        PointF anchor = ToPolar(categoryValue, levelValue);
        PointF location = anchor;
        ChartTextLabel label = point.CreateLabel(layout.Font(), axis.NumberFormat(), axis.Format(), layout);
        if (isValueLabel) {
            // A value label goes left of its anchor by its width plus labelIndent and is centred
            // vertically.
            location = new PointF(anchor.X - (label.Bounds().Width + labelIndent), anchor.Y - label.Bounds().Height / 2);
        } else {
            // The angle picks the side: 0 goes above, 0 to 180 goes right, 180 goes below, and 180
            // to 360 goes left. Any other angle leaves the label at the anchor.
            float angle = (point.Value() - categoryAxis.Minimum()) * DegreesPerUnit();
            if (angle == 0) {
                location = new PointF(anchor.X - label.Bounds().Width / 2, anchor.Y - (label.Bounds().Height + labelGap));
            } else if (angle > 0 && angle < 180) {
                location = new PointF(anchor.X + labelGap, anchor.Y - label.Bounds().Height / 2);
            } else if (angle == 180) {
                location = new PointF(anchor.X - label.Bounds().Width / 2, anchor.Y + labelGap);
            } else if (angle > 180 && angle < 360) {
                location = new PointF(anchor.X - label.Bounds().Width - labelGap, anchor.Y - label.Bounds().Height / 2);
            }
        }
        label.Shape().Transform().Translate(location.X, location.Y);
        layout.Canvas().Add((ShapeElement)label.Shape());
    }

    protected override void LayoutReset() {
    }

    protected override void DrawAxes() {
        // Minor gridlines are drawn first, so the major ones are added after them.
        if (valueAxis.MinorGridlines() != null) {
            DrawGridlines(false);
        }
        if (valueAxis.MajorGridlines() != null) {
            DrawGridlines(true);
        }
    }

    private void DrawGridlines(bool major) {
        DataPoint[] levels = major ? valueAxis.Points() : valueAxis.MinorPoints();
        SeriesSet gridlines = major ? valueAxis.MajorGridlines() : valueAxis.MinorGridlines();
        foreach (DataPoint level in levels) {
            // There is one vertex per category spoke, so each gridline level is a polygon rather
            // than a circle.
            PointF[] polygon = new PointF[categoryAxis.Points().Length];
            for (int i = 0; i < categoryAxis.Points().Length; i++) {
                DataPoint spoke = categoryAxis.Points()[i];
                polygon[i] = ToPolar(spoke.Value(), level.Value());
            }
            DrawPolygon(polygon, gridlines, major);
        }
    }

    protected override void MeasureLayout() {
        // The top margin reserves one label height plus a gap for the label at angle 0.
        float top = labelHeight + labelGap;
        marginTop = top;
        DataPoint[] points = categoryAxis.Points();
        foreach (DataPoint point in points) {
            float angle = (point.Value() - categoryAxis.Minimum()) * DegreesPerUnit();
            double radians = FloatMath.ToRadians(angle);
            ChartTextLabel label = point.CreateLabel(layout.Font(), categoryAxis.NumberFormat(), categoryAxis.Format(), layout);
            float width = label.Bounds().Width + labelGap;
            // Labels at 0 or 180 degrees are centred on their anchor, so only half their width
            // counts against the radius.
            if (angle == 0 || angle == 180) {
                marginLeft = System.Math.Max(marginLeft, width / 2 - Radius());
                marginRight = System.Math.Max(marginRight, width / 2 - Radius());
            }
            // Radius minus |sin| times radius is the horizontal room between the rim point and the
            // side of the circle's box. At 30 degrees with a radius of 100, the overhang is the
            // width minus 50.
            float overhang = width - (Radius() - (float)System.Math.Abs(System.Math.Sin(radians)) * Radius());
            if (angle > 0 && angle < 180) {
                marginRight = System.Math.Max(marginRight, overhang);
            } else if (angle > 180 && angle < 360) {
                marginLeft = System.Math.Max(marginLeft, overhang);
            }
            // At 180 degrees cos is -1, so this equals top. At 0 degrees it is top minus twice the
            // radius, which usually leaves the margin unchanged.
            float bottom = top - (Radius() + (float)System.Math.Cos(radians) * Radius());
            marginBottom = System.Math.Max(marginBottom, bottom);
        }
        CenterPlot();
    }

    private void CenterPlot() {
        // This margin would centre a circle of diameter 2 × radius. For example, a width of 400
        // and a radius of 100 give 100 on each side.
        float horizontal = (bounds.Width - Radius() * 2) / 2;
        float vertical = (bounds.Height - Radius() * 2) / 2;
        // Centring applies only when both measured margins are smaller; otherwise the label-driven
        // margins stay.
        if (marginLeft < horizontal && marginRight < horizontal) {
            marginLeft = horizontal;
            marginRight = horizontal;
        }
        if (marginTop < vertical && marginBottom < vertical) {
            marginTop = vertical;
            marginBottom = vertical;
        }
    }
}
