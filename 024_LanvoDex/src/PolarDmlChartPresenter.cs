/*
 * Lays out and draws a radar-style chart on a polar plane, where each category is an angle
 * clockwise from the top and each value is a distance from the circle's center. MapPoint and the
 * drawing methods all convert data pairs through PointToPlaneInner, which depends on Radius,
 * Center and the axis intervals derived from the current margins. Layout sets the margins so that
 * category labels fit around the circle. FitMargins then centers the circle when the labels need
 * less room than the free space. The drawing methods draw spokes, value marks, labels and gridline
 * polygons against that geometry.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarDmlChartPresenter : DmlChartPresenterBase
{
    /// <summary>
    /// Initializes a new instance of the PolarDmlChartPresenter class.
    /// </summary>
    internal PolarDmlChartPresenter(ChartAxis categoryAxis, ChartAxis valueAxis,
        ChartDataSet dataSet, RectangleF bounds, bool flag)
        : base(categoryAxis, valueAxis, dataSet, bounds)
    {
        Initialize(flag);
    }

    /// <summary>
    /// Presenter works with polar plane.
    /// </summary>
    public override DmlChartPlaneType PlaneKind
    {
        get { return DmlChartPlaneType.Polar; }
    }

    /// <summary>
    /// Half of the smaller plot dimension, so the circle fits both ways; for example, a 300 by 200
    /// plot gives 100.
    /// </summary>
    internal float Radius
    {
        get
        {
            if (PlotWidth > PlotHeight)
            {
                return PlotHeight / 2;
            }
            else
            {
                return PlotWidth / 2;
            }
        }
    }

    /// <summary>
    /// Pixel distance between adjacent value marks along a radius; it is used only to choose how
    /// many marks get labels.
    /// </summary>
    private float Value1Interval
    {
        get { return Radius / (ValueAxis.Marks.Length - 1); }
    }

    private int Value1MarkInterval
    {
        get { return
            ChartMath.NumberMarkInterval(
            Value1Interval, ValueAxis.NumberFormat, PaintDevice); }
    }

    /// <summary>
    /// Pixels per value unit; a radius of 100 with a value span of 5 gives 20.
    /// </summary>
    private float Value2Interval
    {
        get { return Radius / ValueAxis.Span; }
    }

    /// <summary>
    /// Degrees per category unit; a category span of 4 gives 90 degrees between categories.
    /// </summary>
    private float Value3Interval
    {
        get { return 360f / CategoryAxis.Span; }
    }


    #region ChartPlane
    /// <summary>
    /// Converts point from 
    /// chart system of measure to plane (to plot area) system of measure. 
    /// </summary>
    /// <param name="v2"> the value along abscissa</param>
    /// <param name="v3">value along ordinata</param>
    /// <returns>The point in plane.</returns>
    public override PointF MapPoint(float v2, float v3)
    {
        float v1;
        // When CategoryFirst is set, the first argument is the category and the second is the
        // value; otherwise the first argument is the value and the second is the category.
        if (CategoryFirst)
        { 
            v1 = v2; v2 = v3; v3 = v1;
        }
        else
        { v1 = v3; }

        return PointToPlaneInner(v1, v2);
    }

    private PointF PointToPlaneInner(float v1, float v2)
    {
        v1 = v1 - CategoryAxis.Min;
        v2 = v2 - ValueAxis.Min;

        // A value at the axis minimum has zero radius, so the center is returned before any arc is
        // built.
        if (MathUtility.IsZero(v2))
        { return Center; }

        // For example, category 2 with minimum 0 and 90 degrees per unit gives 180, and value 5 at
        // 20 pixels per unit gives a radius of 100.
        float angle = v1 * Value3Interval;
        float radius = v2 * Value2Interval;
        PointF center = Center;


        RectangleF rect = new RectangleF(
            center.X - radius,
            center.Y - radius,
            radius * 2,
            radius * 2);

        // The arc starts at -90 degrees, the top of the circle, so angle 0 maps to the top; the
        // label code below treats 0 to 180 as the right half.
        CubicBezierArc arc = new CubicBezierArc(rect, -90, angle);
        return arc.RightBottom;
    }

    /// <summary>
    /// Gets the center of the plot area.
    /// </summary>
    public override PointF Center
    {
        get
        {
            return
                new PointF(
                    LeftMargin + PlotWidth / 2,
                    TopMargin + PlotHeight / 2);
        }
    }


    #endregion

    #region Drawing

    /// <summary>
    /// Draws the lines which pass from the center of chart to each category.
    /// </summary>
    protected override void DrawSeries()
    {
        PointF center = Center;
        // Each spoke ends at ValueAxis.Max, the outer edge of the circle, and its category label
        // is drawn beside that end.
        foreach (DataPoint c in CategoryAxis.Marks)
        {
            this.DrawLine(center,
                 PointToPlaneInner(c.Value, ValueAxis.Max),
                ValueAxis.Appearance);

            DrawAxisMark(c, false);
        }

    }

    /// <summary>
    /// Draws the marks of the value axis.
    /// </summary>
    protected override void DrawCategories()
    {
        for (int i = 0; i < ValueAxis.Marks.Length; i++)
        {
            DataPoint mark = ValueAxis.Marks[i];
            // Only every Value1MarkInterval-th mark gets a label; with an interval of 2, marks 0,
            // 2, 4 and so on are labelled.
            if ((i % Value1MarkInterval) == 0)
            {
                DrawAxisMark(mark, true);
            }
        }
    }

    /// <summary>
    /// Draws the label of a mark beside its point.
    /// </summary>
    protected override void DrawDataLabel(DataPoint mark, bool isValue1Axis)
    {
        ChartAxis axis = isValue1Axis ? ValueAxis : CategoryAxis;
        // Value labels are placed along the radius at angle CategoryAxis.Max, and category labels
        // sit at the outer ring.
        float categoryValue = isValue1Axis ? CategoryAxis.Max : mark.Value;
        float value = isValue1Axis ? mark.Value : ValueAxis.Max;

        PointF pointEnd = PointToPlaneInner(categoryValue, value);
        PointF labelPoint = pointEnd;
        LabelBlock label = mark.CreateLabel(PaintDevice.TextMeasurer, axis.NumberFormat, axis.Appearance, PaintDevice);

        if (isValue1Axis)
        {
            // The value label is right-aligned MarkSpacing to the left of its point and centered
            // on it vertically.
            labelPoint = new PointF(
                pointEnd.X - (label.Bounds.Width + MarkSpacing),
                pointEnd.Y - label.Bounds.Height / 2f);
        }
        else
        {
            float angle = (mark.Value - CategoryAxis.Min) * Value3Interval;
            // The angle picks a side: centered above the point at the top, to the right on the
            // right half, centered below at the bottom, and to the left on the left half; any
            // other angle leaves the label's corner at the point itself.
            if (angle == 0f)
            {
                labelPoint = new PointF(
                    pointEnd.X - label.Bounds.Width / 2f,
                    pointEnd.Y - (label.Bounds.Height + OwnerChartSpacePortion));
            }
            else if (angle > 0f && angle < 180f)
            {
                labelPoint = new PointF(
                    pointEnd.X + OwnerChartSpacePortion,
                    pointEnd.Y - label.Bounds.Height / 2f);
            }
            else if (angle == 180f)
            {
                labelPoint = new PointF(
                    pointEnd.X - label.Bounds.Width / 2f,
                    pointEnd.Y + OwnerChartSpacePortion);
            }
            else if (angle > 180f && angle < 360f)
            {
                labelPoint = new PointF(
                    pointEnd.X - label.Bounds.Width - OwnerChartSpacePortion,
                    pointEnd.Y - label.Bounds.Height / 2f);
            }
        }

        label.Shape.Position.Reset(labelPoint.X, labelPoint.Y);
        PaintDevice.Shapes.Add((ShapeElement)label.Shape);
    }

    protected override void Reset()
    {
        return;
    }

    protected override void RenderPasses()
    {
        // Minor gridlines are drawn first, so the major gridlines are painted over them.
        if (ValueAxis.MinorGridlines != null)
        {
            DrawGridlines(false);
        }

        if (ValueAxis.MajorGridlines != null)
        {
            DrawGridlines(true);
        }
    }

    /// <summary>
    /// Draws one polygon through all categories for each mark of the value axis.
    /// </summary>
    private void DrawGridlines(bool major)
    {
        DataPoint[] marks = major ? ValueAxis.Marks : ValueAxis.MinorMarks;
        LabelStyle style = major ? ValueAxis.MajorGridlines : ValueAxis.MinorGridlines;

        // Each value mark becomes a polygon joining its points on every category spoke, so the
        // rings have straight edges rather than being circles.
        foreach (DataPoint mark in marks)
        {
            PointF[] points = new PointF[CategoryAxis.Marks.Length];
            for (int i = 0; i < CategoryAxis.Marks.Length; i++)
            {
                DataPoint category = CategoryAxis.Marks[i];
                points[i] = PointToPlaneInner(category.Value, mark.Value);
            }
            DrawPolygon(points, style, major);
        }
    }

    /// <summary>
    /// Reserves room around the circle for the category labels.
    /// </summary>
    protected override void Layout()
    {
        // The top margin always holds one label height plus spacing for the label of the category
        // at angle 0.
        float top = LabelHeight + OwnerChartSpacePortion;
        TopMargin = top;

        foreach (DataPoint category in CategoryAxis.Marks)
        {
            float angle = (category.Value - CategoryAxis.Min) * Value3Interval;
            double radians = MathUtility.Radians(angle);
            LabelBlock label = category.CreateLabel(PaintDevice.TextMeasurer, CategoryAxis.NumberFormat, CategoryAxis.Appearance, PaintDevice);
            float labelWidth = label.Bounds.Width + OwnerChartSpacePortion;

            // A label at the top or bottom is centered on its point, so it only widens a side
            // margin when half its width exceeds the radius.
            if (angle == 0f || angle == 180f)
            {
                LeftMargin = Math.Max(LeftMargin, labelWidth / 2f - Radius);
                RightMargin = Math.Max(RightMargin, labelWidth / 2f - Radius);
            }

            // On a side, a label overhangs by its width minus the horizontal gap Radius minus
            // |sin|·Radius between its point and the circle's edge; at 90 degrees the gap is zero,
            // so the full width is needed.
            float sideWidth = labelWidth - (Radius - (float)Math.Abs(Math.Sin(radians)) * Radius);
            if (angle > 0f && angle < 180f)
            {
                RightMargin = Math.Max(RightMargin, sideWidth);
            }
            else if (angle > 180f && angle < 360f)
            {
                LeftMargin = Math.Max(LeftMargin, sideWidth);
            }

            // At 180 degrees the cosine is -1 and the bottom margin becomes the full top
            // allowance; for angles near 0 the result is negative, and Math.Max keeps the earlier
            // margin.
            float bottom = top - (Radius + (float)Math.Cos(radians) * Radius);
            BottomMargin = Math.Max(BottomMargin, bottom);
        }

        FitMargins();
    }

    /// <summary>
    /// Centers the circle when the margins are smaller than the free space.
    /// </summary>
    private void FitMargins()
    {
        // For example, a chart 500 wide with a radius of 100 leaves 150 on each side.
        float horizontal = (ChartBounds.Width - Radius * 2f) / 2f;
        float vertical = (ChartBounds.Height - Radius * 2f) / 2f;

        // Both sides are set equal only when both are below the free space, so a label that needs
        // more room keeps its larger margin.
        if (LeftMargin < horizontal && RightMargin < horizontal)
        {
            LeftMargin = horizontal;
            RightMargin = horizontal;
        }

        if (TopMargin < vertical && BottomMargin < vertical)
        {
            TopMargin = vertical;
            BottomMargin = vertical;
        }
    }
    #endregion
}
