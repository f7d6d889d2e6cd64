/*
 * Lays out and draws a polar chart plane. Category values become angles around the center of the
 * content area, and value-axis values become distances from that center, using the scales below;
 * the whole category span fills 360 degrees. Reset computes the margins stored in adsn, adsp, adsq
 * and adsl so that category labels fit, and GetOrigin reads adsn and adsq to find the center. The
 * drawing methods draw spokes, polyline gridlines and labels, and all of them map data to points
 * through ToPolarPoint. The constructor calls AdjustPadding with isFlush before any drawing.
 */
using System;
using System.Drawing;
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartRenderer : ChartPlaneLayout
{
    internal PolarChartRenderer(ChartAxis categoryAxis, ChartAxis valueAxis, ChartRenderContext chart, RectangleF size, bool isFlush)
        : base(categoryAxis, valueAxis, chart, size)
    {
        AdjustPadding(isFlush);
    }
    #region props

    public override DmlChartPlaneType GetPlaneType() { return DmlChartPlaneType.Polar; }
    /// <summary>
    /// The radius is half the smaller content dimension, so a 300×200 area gives 100.
    /// </summary>
    internal float GetRadius() { return (ContentWidth() > ContentHeight()) ? (ContentHeight() / 2) : (ContentWidth() / 2); }
    /// <summary>
    /// Spreads the value labels evenly along the radius: 6 labels on radius 100 leave 5 gaps of 20.
    /// </summary>
    private float GetLabelStep() { return GetRadius() / (adsf.LabelValues().Length - 1); }
    private int GetLabelInterval() { return TextLayoutHelper.CalculatePageCount(GetLabelStep(), adsf.TextProperties(), adsa); }
    private float GetRadialScale() { return GetRadius() / adsf.Span(); }
    /// <summary>
    /// Gives degrees per category unit so that the full category span covers 360°. A span of 4
    /// gives 90° per unit.
    /// </summary>
    private float GetAngleScale() { return 360f / adry.Span(); }
    #endregion

    #region 公式
    public override PointF ComputePoint(float x, float Y)
    {
        float x_element, y_element;
        // When adsg is false the arguments are swapped, so the category coordinate always ends up
        // as x before mapping.
        if (adsg)
        {
            x_element = x; y_element = Y;
        }
        else
        {
            x_element = Y; y_element = x;
        }
        return ToPolarPoint(x_element, y_element);
    }

    private PointF ToPolarPoint(float x, float y)
    {

        // Both coordinates become offsets from their axis minimum, so the category minimum sits at
        // angle 0 and the value minimum sits at the center.
        x = x - adry.MinValue();
        y = y - adsf.MinValue();

        // A value at the axis minimum returns the center directly, which avoids building a
        // zero-size arc rectangle.
        if (MathUtil.IsNearZero(y))
        {
            return Origin();
        }

        float angle = x * GetAngleScale();
        //distance to center
        float dist = y * GetRadialScale();
        PointF Center = Origin();
        // Builds a square of half-size dist around the center. The arc's end point at start −90
        // plus the sweep angle gives the mapped point, so angle 0 is at the top, which matches the
        // label placement in RenderDataLabel.
        RectangleF rect = new RectangleF(Center.X - dist, Center.Y - dist, dist * 2, dist * 2);
        ArcBezierBuilder ar = new ArcBezierBuilder(rect, -90, angle);
        return ar.PointAtEndAngle();
    }

    public override PointF GetOrigin()
    {
        // The center sits in the middle of the content area, shifted by the adsn and adsq margins
        // computed in Reset.
        return new PointF(adsn + ContentWidth() / 2, adsq + ContentHeight() / 2);
    }
    #endregion

    /// <summary>
    /// 绘制网格线
    /// </summary>
    protected override void RenderCategoryLabels()
    {
        PointF center = Origin();

        // For each category it draws a spoke from the center to the outer radius, where the value
        // is the axis maximum, and then draws that category's label.
        foreach (DataPoint2 ax in adry.LabelValues())
        {
            PointF next_point = ToPolarPoint(ax.__n5feceb66ffc86f38d952786c(), adsf.MaxValue());
            DrawLine(center, next_point, adsf.ShapeProperties());
            RenderDataPoint(ax, false);
        }
    }

    /// <summary>
    /// 绘制坐标轴
    /// </summary>
    protected override void DrawSecondLayer()
    {
        for (int i = 0; i < adsf.LabelValues().Length; i++)
        {
            // Only every GetLabelInterval()-th value label is drawn. With an interval of 2,
            // indices 0, 2 and 4 are drawn.
            if (i % GetLabelInterval() != 0) continue;

            RenderDataPoint(adsf.LabelValues()[i], true);
        }
    }

    protected override void RenderDataLabel(DataPoint2 point, bool isValueAxis)
    {
        ChartAxis axis = isValueAxis ? adsf : adry;
        // Value labels use the category maximum, which maps to 360° and so lands on the top spoke.
        // Category labels sit at the outer radius.
        float x = isValueAxis ? adry.MaxValue() : point.__n5feceb66ffc86f38d952786c();
        float y = isValueAxis ? point.__n5feceb66ffc86f38d952786c() : adsf.MaxValue();

        PointF out_point = ToPolarPoint(x, y);
        PointF label_point = out_point;
        ChartLabel textLabels = point.__n5feceb66ffc86f38d952786c(adsa.GapWidth(), axis.TextProperties(), axis.ShapeProperties(), adsa);

        if (isValueAxis)
        {
            RectangleF bounds = textLabels.aivv();
            // A value label is put to the left of its point, separated by its width plus adsc, and
            // is centered vertically on the point.
            label_point = new PointF(out_point.X - (bounds.Width + adsc), out_point.Y - bounds.Height / 2);
        }
        else
        {
            float axisLine_label_angle = (point.__n5feceb66ffc86f38d952786c() - adry.MinValue()) * GetAngleScale();
            SizeF size = textLabels.aivv().Size;

            // Category labels are placed by angle: 0° goes above, (0°,180°) to the right, 180°
            // below, and (180°,360°) to the left. Any other angle leaves the label at the raw
            // point.
            if (axisLine_label_angle == 0)
            {
                label_point = new PointF(out_point.X - size.Width / 2, out_point.Y - (size.Height + primaryOrigin));
            }
            else if (axisLine_label_angle > 0 && axisLine_label_angle < 180)
            {
                label_point = new PointF(out_point.X + primaryOrigin, out_point.Y - size.Height / 2);
            }
            else if (axisLine_label_angle == 180)
            {
                label_point = new PointF(out_point.X - size.Width / 2, out_point.Y + primaryOrigin);
            }
            else if (axisLine_label_angle > 180 && axisLine_label_angle < 360)
            {
                label_point = new PointF(out_point.X - size.Width - primaryOrigin, out_point.Y - size.Height / 2);
            }
        }
        // Moves the label's shape to the computed position and then adds it to the current shape.
        textLabels.aivu().__nd4735e3a265e16eee03f5971().ahbe(label_point.X, label_point.Y);
        adsa.CurrentShape().hvi((PathElement2)textLabels.aivu());
    }
    protected override void DrawThirdLayer() { }

    protected override void DrawGridlines()
    {
        // Minor gridlines are added before the major ones.
        if (adsf.MinorGridlines() != null)
            DrawGridlineSeries(false);
        if (adsf.MajorGridlines() != null)
            DrawGridlineSeries(true);
    }

    private void DrawGridlineSeries(bool isMajor)
    {
        DataPoint2[] values = isMajor ? adsf.LabelValues() : adsf.TickValues();
        ElementConfig gridline = isMajor ? adsf.MajorGridlines() : adsf.MinorGridlines();

        // Each value becomes a polyline that crosses every category spoke at that value's radius,
        // taken from the label values for major gridlines and the tick values for minor ones.
        foreach (DataPoint2 value in values)
        {
            PointF[] points = new PointF[adry.LabelValues().Length];
            for (int i = 0; i < adry.LabelValues().Length; i++)
            {
                DataPoint2 category = adry.LabelValues()[i];
                points[i] = ToPolarPoint(category.__n5feceb66ffc86f38d952786c(), value.__n5feceb66ffc86f38d952786c());
            }
            DrawPolyline(points, gridline, isMajor);
        }
    }

    #region 辅助函数

    /// <summary>
    /// 计算内矩形，clientsize
    /// </summary>    
    protected override void Reset()
    {
        // The top margin starts at primaryLength plus primaryOrigin. The other margins are only
        // ever raised with Math.Max, so each one keeps the largest overflow found.
        float top = primaryLength + primaryOrigin;
        adsq = top;

        foreach (DataPoint2 ax in adry.LabelValues())
        {
            float angle = (ax.__n5feceb66ffc86f38d952786c() - adry.MinValue()) * GetAngleScale();
            double radians = MathUtil.ToRadians(angle);
            ChartLabel textLabels = ax.__n5feceb66ffc86f38d952786c(adsa.GapWidth(), adry.TextProperties(), adry.ShapeProperties(), adsa);
            float width = textLabels.aivv().Width + primaryOrigin;

            // Labels at 0° or 180° are centered on their spoke, so the half of the width that
            // reaches past the radius is needed on both sides.
            if (angle == 0 || angle == 180)
            {
                adsn = Math.Max(adsn, width / 2 - GetRadius());
                adsp = Math.Max(adsp, width / 2 - GetRadius());
            }

            // The horizontal room beside a spoke tip is R − |sin|·R, so on radius 100 it is 0 at
            // 90° and 50 at 30°. Any label width beyond that room becomes a right margin for
            // 0°–180° or a left margin for 180°–360°.
            float overflow = width - (GetRadius() - (float)Math.Abs(Math.Sin(radians)) * GetRadius());
            if (angle > 0 && angle < 180)
            {
                adsp = Math.Max(adsp, overflow);
            }
            else if (angle > 180 && angle < 360)
            {
                adsn = Math.Max(adsn, overflow);
            }

            // With top T and radius 100, 0° gives T−200, 90° gives T−100 and 180° gives T, which
            // is the largest bottom requirement.
            float dy = top - (GetRadius() + (float)Math.Cos(radians) * GetRadius());
            adsl = Math.Max(adsl, dy);
        }
        BalancePadding();
    }

    private void BalancePadding()
    {
        // This is the even split of leftover space on each side. For example, a width of 400 and
        // radius 100 give 100 per side.
        float horizontal = (adsi.Width - GetRadius() * 2) / 2;
        float vertical = (adsi.Height - GetRadius() * 2) / 2;

        // When both margins in a direction fit inside that even split, both are set to it, which
        // centers the circle in that direction.
        if (adsn < horizontal && adsp < horizontal)
        {
            adsn = horizontal;
            adsp = horizontal;
        }
        if (adsq < vertical && adsl < vertical)
        {
            adsq = vertical;
            adsl = vertical;
        }
    }
    #endregion

}
