/*
 * Lays out and draws a polar chart plane, where values of xyAxisRenderer become angles around the
 * plot center and values of categoryAxisRenderer become distances from it. GetMarkPoint is the
 * single value-to-point mapping, and spokes, grid rings and tick labels are all placed through it
 * so they stay consistent. LayoutPlotArea grows the plot margins so angle labels fit, then
 * CenterPlane centers the circle when the margins allow. GetCenter and GetPlaneRadius read the
 * plot rectangle, so drawing depends on those margins being settled first.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : DmlChartRenderer
{
    internal PolarChartPlane(ChartArea categoryAxisRenderer, ChartArea xyAxisRenderer, ChartLayoutContext chart, RectangleF rectangle, bool doLayout)
        : base(categoryAxisRenderer, xyAxisRenderer, chart, rectangle)
    {
        this.DoLayout = doLayout;
    }
    public override DmlChartPlaneType ChartPlaneType
    {
        get { return DmlChartPlaneType.Polar; }
    }

    /// <summary>
    /// Half the shorter side of the plot rectangle, so the circle fits both ways; a 300 by 200 plot
    /// gives 100.
    /// </summary>
    internal float GetPlaneRadius()
    {
        if (this.PlotRectangleWidth > this.PlotRectangleHeight)
        {
            return this.PlotRectangleHeight / 2;
        }
        else
        {
            return this.PlotRectangleWidth / 2;
        }
    }
    /// <summary>
    /// Splits the radius into the intervals between major ticks; a radius of 100 with 5 ticks gives
    /// 25.
    /// </summary>
    private float GetLineThickness()
    {
        return this.GetPlaneRadius() / (this.categoryAxisRenderer.MajorTickMarks.Length - 1);
    }
    private int GetLabelGap()
    {
        float lineThickness = this.GetLineThickness();
        // Used as a modulus in DrawValueAxisMajorTimeMarkLabels, so the value-axis label at every
        // nth tick is drawn.
        return CategoryMath.GetValueAsVertical(lineThickness, this.categoryAxisRenderer.TextProperties, this.layoutContext);
    }
    private float GetMajorTickMarkLength()
    {
        // Pixels per unit of radial value; a radius of 100 over a Range of 50 gives 2.
        return this.GetPlaneRadius() / this.categoryAxisRenderer.Range;
    }
    private float GetAngleOfMajorTickMarksInterval()
    {
        // Degrees per unit of angle value; a Range of 8 gives 45 degrees per unit.
        return 360f / this.xyAxisRenderer.Range;
    }

    public override PointF GetCoordinatesOfValue(float xValue, float yValue)
    {
        // When keepValueOrder is false the pair is swapped, so yValue becomes the angle value and
        // xValue the radial one.
        if (this.keepValueOrder)
        {
            return this.GetMarkPoint(xValue, yValue);
        }
        return this.GetMarkPoint(yValue, xValue);
    }

    private PointF GetMarkPoint(float xValue, float yValue)
    {
        // Shifting by each axis minimum puts the minimum angle value at 0 degrees and the minimum
        // radial value at the center.
        xValue = xValue - this.xyAxisRenderer.Minimun;
        yValue = yValue - this.categoryAxisRenderer.Minimun;

        // A zero distance returns the center directly instead of building a zero-size arc
        // rectangle.
        if (AngleMath.IsAlmostZero(yValue))
        {
            return this.GetCenter();
        }

        float angle = xValue * this.GetAngleOfMajorTickMarksInterval();
        float length = yValue * this.GetMajorTickMarkLength();
        PointF center = this.GetCenter();

        RectangleF rect = new RectangleF(center.X - length, center.Y - length, length * 2, length * 2);
        // The arc starts at -90 so that angle 0 lands straight above the center; with Minimun 0
        // and Range 8, a value of 2 sweeps 90 degrees.
        ArcGeometry arc = new ArcGeometry(rect, -90, angle);

        return arc.GetEndPoint();
    }
    public override PointF GetCenter()
    {
        return new PointF(this.plotLeft + (this.PlotRectangleWidth / 2), this.plotTop + (this.PlotRectangleHeight / 2));
    }


    protected override void DrawCategoryAxisLine()
    {
        PointF c = this.GetCenter();
        // One spoke per angle tick, from the center out to the radial DefaultPos, each followed by
        // its angle label.
        foreach (ChartTick label in xyAxisRenderer.MajorTickMarks)
        {
            PointF m = GetMarkPoint(label.Value, this.categoryAxisRenderer.DefaultPos);
            this.DrawLine(c, m, categoryAxisRenderer.DmlLineFormat);
            DrawTimeMarkLabel(label, false);
        }
    }

    protected override void DrawValueAxisMajorTimeMarkLabels()
    {
        for (int i = 0; i < this.categoryAxisRenderer.MajorTickMarks.Length; i++)
        {
            // Only indices divisible by the gap get a label, so index 0 is always labeled.
            if (i % this.GetLabelGap() == 0)
            {
                DrawTimeMarkLabel(this.categoryAxisRenderer.MajorTickMarks[i], true);
            }
        }
    }

    protected override void AddTickLabel(ChartTick tickMark, bool isValueAxis)
    {
        // A value-axis tick is placed along the spoke at xyAxisRenderer.DefaultPos; an angle tick
        // is placed at the radial DefaultPos.
        ChartArea axis = isValueAxis ? this.categoryAxisRenderer : this.xyAxisRenderer;
        float angleValue = isValueAxis ? this.xyAxisRenderer.DefaultPos : tickMark.Value;
        float radiusValue = isValueAxis ? tickMark.Value : this.categoryAxisRenderer.DefaultPos;
        PointF point = GetMarkPoint(angleValue, radiusValue);
        PointF position = point;
        ChartTickLabel label = tickMark.CreateLabel(this.layoutContext.Graphics, axis.TextProperties, axis.DmlLineFormat, this.layoutContext);

        if (isValueAxis)
        {
            // Value labels end tickLabelOffset to the left of their point and are centered
            // vertically on it.
            position = new PointF(point.X - (label.Bounds.Width + this.tickLabelOffset), point.Y - label.Bounds.Height / 2f);
        }
        else
        {
            float angle = (tickMark.Value - this.xyAxisRenderer.Minimun) * this.GetAngleOfMajorTickMarksInterval();
            // Exact comparisons: a label at 0 sits centered above, at 180 centered below, and on
            // the sides it is pushed outward; an angle of 360 or more matches no branch and keeps
            // the raw point.
            if (angle == 0f)
            {
                position = new PointF(point.X - label.Bounds.Width / 2f, point.Y - (label.Bounds.Height + this.labelOffset));
            }
            else if (angle > 0f && angle < 180f)
            {
                position = new PointF(point.X + this.labelOffset, point.Y - label.Bounds.Height / 2f);
            }
            else if (angle == 180f)
            {
                position = new PointF(point.X - label.Bounds.Width / 2f, point.Y + this.labelOffset);
            }
            else if (angle > 180f && angle < 360f)
            {
                position = new PointF(point.X - label.Bounds.Width - this.labelOffset, point.Y - label.Bounds.Height / 2f);
            }
        }

        label.Shape.Transform.Translate(position.X, position.Y);
        this.layoutContext.Shapes.Add((Drawable)label.Shape);
    }

    /// <summary>
    /// Empty, so this plane draws no value-axis tick marks.
    /// </summary>
    protected override void DrawValueAxisMajorTickMarks()
    {
    }

    protected override void DrawGridLines()
    {
        // Minor grid lines are drawn first, then major ones.
        if (this.categoryAxisRenderer.MinorGridLines != null)
        {
            this.DrawGridLines(false);
        }
        if (this.categoryAxisRenderer.MajorGridLines != null)
        {
            this.DrawGridLines(true);
        }
    }

    private void DrawGridLines(bool isMajor)
    {
        ChartTick[] tickMarks = isMajor ? this.categoryAxisRenderer.MajorTickMarks : this.categoryAxisRenderer.MinorTickMarks;
        GridLineFormat format = isMajor ? this.categoryAxisRenderer.MajorGridLines : this.categoryAxisRenderer.MinorGridLines;

        foreach (ChartTick tickMark in tickMarks)
        {
            // Each ring is a polygon through one point per angle tick at this tick's radius, not a
            // true circle.
            PointF[] points = new PointF[this.xyAxisRenderer.MajorTickMarks.Length];
            for (int i = 0; i < this.xyAxisRenderer.MajorTickMarks.Length; i++)
            {
                ChartTick angleTick = this.xyAxisRenderer.MajorTickMarks[i];
                points[i] = this.GetMarkPoint(angleTick.Value, tickMark.Value);
            }
            this.DrawGridLine(points, format, isMajor);
        }
    }

    protected override void LayoutPlotArea()
    {
        // The top margin reserves one label height plus offset for the label above the plane.
        float top = this.labelHeight + this.labelOffset;
        this.plotTop = top;

        foreach (ChartTick tickMark in this.xyAxisRenderer.MajorTickMarks)
        {
            float angle = (tickMark.Value - this.xyAxisRenderer.Minimun) * this.GetAngleOfMajorTickMarksInterval();
            double radians = AngleMath.ToRadians(angle);
            ChartTickLabel label = tickMark.CreateLabel(this.layoutContext.Graphics, this.xyAxisRenderer.TextProperties, this.xyAxisRenderer.DmlLineFormat, this.layoutContext);
            float labelWidth = label.Bounds.Width + this.labelOffset;

            if (angle == 0f || angle == 180f)
            {
                // Labels at 0 and 180 are centered, so only half their width can reach past the
                // radius on each side.
                this.plotLeft = Math.Max(this.plotLeft, labelWidth / 2f - this.GetPlaneRadius());
                this.plotRight = Math.Max(this.plotRight, labelWidth / 2f - this.GetPlaneRadius());
            }

            // Label width minus the horizontal room between its point and the circle's bounding
            // edge; with radius 100 and width 40, 90 degrees gives 40, while 30 degrees gives 40 -
            // 50 = -10, which Math.Max ignores.
            float overhang = labelWidth - (this.GetPlaneRadius() - (float)Math.Abs(Math.Sin(radians)) * this.GetPlaneRadius());
            if (angle > 0f && angle < 180f)
            {
                this.plotRight = Math.Max(this.plotRight, overhang);
            }
            else if (angle > 180f && angle < 360f)
            {
                this.plotLeft = Math.Max(this.plotLeft, overhang);
            }

            // At 180 degrees the cosine is -1, so this equals top; at any other angle it is
            // smaller.
            float bottom = top - (this.GetPlaneRadius() + (float)Math.Cos(radians) * this.GetPlaneRadius());
            this.plotBottom = Math.Max(this.plotBottom, bottom);
        }

        this.CenterPlane();
    }

    private void CenterPlane()
    {
        // Free space per side if the circle were centered; a bounds width of 500 and radius 100
        // gives 150.
        float horizontalSpace = (this.plotBounds.Width - this.GetPlaneRadius() * 2f) / 2f;
        float verticalSpace = (this.plotBounds.Height - this.GetPlaneRadius() * 2f) / 2f;

        // Both margins on an axis are replaced only when each is below that space, otherwise the
        // label-driven margins stay.
        if (this.plotLeft < horizontalSpace && this.plotRight < horizontalSpace)
        {
            this.plotLeft = horizontalSpace;
            this.plotRight = horizontalSpace;
        }
        if (this.plotTop < verticalSpace && this.plotBottom < verticalSpace)
        {
            this.plotTop = verticalSpace;
            this.plotBottom = verticalSpace;
        }
    }
}
