/*
 * Lays out and draws a radar-style chart: main-axis values become angles around a circle and
 * subsidiary-axis values become distances from its centre. Every drawing step converts chart
 * values through PolarPointToCartesianPoint, which depends on Radius, Center and the margins.
 * MeasureLabels sets those margins from the category label sizes, so it has to run before anything
 * that maps points.
 */
using System;
using System.Drawing;

class PolarChartPlane : ChartPlane
{
    internal PolarChartPlane(ChartAxis _mainAxis, ChartAxis _subsidiaryAxis, ChartData _chartData, RectangleF _plotArea, bool _hasLegend)
        : base(_mainAxis, _subsidiaryAxis, _chartData, _plotArea)
    {
        SetHasLegend(_hasLegend);
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType
    {
        get { return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar; }
    }

    /// <summary>
    /// Half of the smaller plot side, so the circle fits both ways. A 300 by 200 plot gives 100.
    /// </summary>
    internal float Radius
    {
        get
        {
            return (PlotWidth > PlotHeight) ? PlotHeight / 2 : PlotWidth / 2;
        }
    }


    /// <summary>
    /// Radial spacing between consecutive subsidiary major ticks: a radius of 100 with 5 ticks
    /// gives 25.
    /// </summary>
    private float AxisMarkLength
    {
        get
        {
            return Radius / (subsidiaryAxis.MajorTicks.Length - 1);
        }

    }

    private int AxisLabelInterVal
    {
        get
        {
            // The result is used as the stride between drawn value-axis labels in
            // RenderCategoryLabels.
            return ChartMath.GetLabelInterval(AxisMarkLength, subsidiaryAxis.TextFormat, chartData);
        }
    }

    /// <summary>
    /// Pixels per unit of subsidiary value. A value offset equal to IntervalCount reaches the full
    /// Radius, so a radius of 100 and a count of 4 put an offset of 2 at 50.
    /// </summary>
    private float AxisLabelLength
    {
        get
        {
            return Radius / subsidiaryAxis.IntervalCount;
        }
    }

    /// <summary>
    /// Degrees per unit of main-axis value: an IntervalCount of 8 gives 45 degrees.
    /// </summary>
    private float AngleUnit
    {
        get
        {
            return 360f / mainAxis.IntervalCount;
        }
    }

    public override PointF MapPoint(float x, float y)
    {
        // swapAxes decides which incoming coordinate is the angle and which is the radius.
        float angle = swapAxes ? x : y;
        float r = swapAxes ? y : x;
        return PolarPointToCartesianPoint(angle, r);
    }

    /// <summary>
    /// Both values are first made relative to their axis minimum. The radius becomes the half-side
    /// of a square around Center, and the point is the end of an arc that starts at -90 degrees and
    /// sweeps the scaled angle.
    /// </summary>
    private PointF PolarPointToCartesianPoint(float angle, float r)
    {
        angle -= mainAxis.MinValue;
        r -= subsidiaryAxis.MinValue;
        // A zero radius returns Center directly rather than building a zero-size arc rectangle.
        if (MathHelper.IsZero(r))
        {
            return this.Center;
        }

        float cangle = angle * AngleUnit;
        float cr = r * this.AxisLabelLength;

        PointF centerplace = this.Center;

        RectangleF orivalRect=new RectangleF(
            centerplace.X-cr,
            centerplace.Y-cr,
            cr*2,cr*2);

        ArcGeometry arc = new ArcGeometry(orivalRect, -90d, cangle);
        return arc.EndPoint;

    }



    public override PointF Center
    {
        get {
            return new PointF(leftMargin + PlotWidth / 2, topMargin + PlotHeight / 2);
        }

    }

    /// <summary>
    /// Draws one spoke from the centre to the outer ring for each main-axis major tick, and labels
    /// it.
    /// </summary>
    protected override void RenderSeries()
    {
        PointF centerPoint = this.Center;
        ChartTick[] ticks = mainAxis.MajorTicks;
        for (int index = 0; index < ticks.Length; index++)
        {
            ChartTick tick = ticks[index];
            PointF endPoint = PolarPointToCartesianPoint(tick.Value, subsidiaryAxis.MaxValue);
            DrawLine(centerPoint, endPoint, subsidiaryAxis.LineFormat);
            DrawTickLabel(tick, false);
        }
    }

    protected override void RenderCategoryLabels()
    {
        // Index 0 always passes the modulo test. With an interval of 2, only ticks 0, 2, 4 and so
        // on get labels.
        for (int index = 0; index < subsidiaryAxis.MajorTicks.Length; index++)
        {
            if (index % this.AxisLabelInterVal == 0)
            {
                DrawTickLabel(subsidiaryAxis.MajorTicks[index], true);
            }
        }
    }

    protected override void DrawPointLabel(ChartTick tick, bool isValueAxis)
    {
        ChartAxis axis = isValueAxis ? subsidiaryAxis : mainAxis;
        // Value labels sit along the spoke at the main axis's maximum value, while category labels
        // sit on the outer ring at the tick's own angle.
        float angleValue = isValueAxis ? mainAxis.MaxValue : tick.Value;
        float radiusValue = isValueAxis ? tick.Value : subsidiaryAxis.MaxValue;
        PointF anchor = PolarPointToCartesianPoint(angleValue, radiusValue);
        PointF location = anchor;
        TextElement label = tick.CreateLabel(chartData.Context, axis.TextFormat, axis.LineFormat, chartData);
        RectangleF bounds = label.Bounds;

        if (isValueAxis)
        {
            location = new PointF(anchor.X - (bounds.Width + labelMargin), anchor.Y - bounds.Height / 2f);
        }
        else
        {
            // Placement assumes angle 0 is the top and angles grow clockwise: labels go above at
            // 0, right for 0 to 180, below at 180 and left for 180 to 360. Any other angle keeps
            // the label at its anchor.
            float rot = (tick.Value - mainAxis.MinValue) * this.AngleUnit;
            if (rot == 0f)
            {
                location = new PointF(anchor.X - bounds.Width / 2f, anchor.Y - (bounds.Height + labelSpacing));
            }
            else if (rot > 0f && rot < 180f)
            {
                location = new PointF(anchor.X + labelSpacing, anchor.Y - bounds.Height / 2f);
            }
            else if (rot == 180f)
            {
                location = new PointF(anchor.X - bounds.Width / 2f, anchor.Y + labelSpacing);
            }
            else if (rot > 180f && rot < 360f)
            {
                location = new PointF(anchor.X - bounds.Width - labelSpacing, anchor.Y - bounds.Height / 2f);
            }
        }

        label.Element.Transform.Translate(location.X, location.Y);
        chartData.Elements.Add(label.Element);
    }

    protected override void PrepareLayout()
    {
    }

    protected override void RenderLabels()
    {
        // Minor grid lines are added before major ones, so the major lines come later in the
        // element list.
        if (subsidiaryAxis.MinorGridLines != null)
        {
            DrawGridLines(false);
        }
        if (subsidiaryAxis.MajorGridLines != null)
        {
            DrawGridLines(true);
        }
    }

    private void DrawGridLines(bool major)
    {
        ChartTick[] ticks = major ? subsidiaryAxis.MajorTicks : subsidiaryAxis.MinorTicks;
        GridLineFormat format = major ? subsidiaryAxis.MajorGridLines : subsidiaryAxis.MinorGridLines;
        for (int index = 0; index < ticks.Length; index++)
        {
            ChartTick tick = ticks[index];
            // Each grid line is a polygon through every category spoke at one radius. Five
            // categories give a pentagon.
            PointF[] points = new PointF[mainAxis.MajorTicks.Length];
            for (int i = 0; i < mainAxis.MajorTicks.Length; i++)
            {
                ChartTick category = mainAxis.MajorTicks[i];
                points[i] = this.PolarPointToCartesianPoint(category.Value, tick.Value);
            }
            DrawGridPolygon(points, format, major);
        }
    }

    protected override void MeasureLabels()
    {
        // The top margin is reset to the title height plus spacing before the loop; left, right
        // and bottom margins are only ever raised here.
        float top = titleHeight + labelSpacing;
        topMargin = top;
        ChartTick[] ticks = mainAxis.MajorTicks;
        for (int index = 0; index < ticks.Length; index++)
        {
            ChartTick tick = ticks[index];
            float rot = (tick.Value - mainAxis.MinValue) * this.AngleUnit;
            double radians = MathHelper.ToRadians(rot);
            TextElement label = tick.CreateLabel(chartData.Context, mainAxis.TextFormat, mainAxis.LineFormat, chartData);
            RectangleF labelRect = label.Bounds;
            float labelWidth = labelRect.Width + labelSpacing;

            if (rot == 0f || rot == 180f)
            {
                // Labels at 0 and 180 degrees are centred on their spoke, so only half their width
                // can stick out past the circle.
                leftMargin = Math.Max(leftMargin, labelWidth / 2f - this.Radius);
                rightMargin = Math.Max(rightMargin, labelWidth / 2f - this.Radius);
            }

            // The label width is compared with the horizontal gap between the spoke end and the
            // circle's edge. At 30 degrees with a radius of 100, the gap is 50, so a 70-wide label
            // overflows by 20.
            float overflow = labelWidth - (this.Radius - (float)Math.Abs(Math.Sin(radians)) * this.Radius);
            if (rot > 0f && rot < 180f)
            {
                rightMargin = Math.Max(rightMargin, overflow);
            }
            else if (rot > 180f && rot < 360f)
            {
                leftMargin = Math.Max(leftMargin, overflow);
            }

            // Uses the cosine of the angle: at 180 degrees this is top minus 0, and at 0 degrees
            // it is top minus twice the radius.
            float vertical = top - (this.Radius + (float)Math.Cos(radians) * this.Radius);
            bottomMargin = Math.Max(bottomMargin, vertical);
        }
        BalanceMargins();
    }

    private void BalanceMargins()
    {
        // Spare room on each side once the circle's diameter is taken out. A width of 400 with a
        // radius of 100 gives 100 per side.
        float horizontal = (plotArea.Width - this.Radius * 2f) / 2f;
        float vertical = (plotArea.Height - this.Radius * 2f) / 2f;
        // If neither margin needs more than the even share, both are set to it so the circle is
        // centred. Otherwise the measured margins stay as they are.
        if (leftMargin < horizontal && rightMargin < horizontal)
        {
            leftMargin = horizontal;
            rightMargin = horizontal;
        }
        if (topMargin < vertical && bottomMargin < vertical)
        {
            topMargin = vertical;
            bottomMargin = vertical;
        }
    }
}
