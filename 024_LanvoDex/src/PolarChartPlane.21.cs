/*
 * Lays out and draws a polar chart plane: an angle axis (PolarValueAxis) spread over 360 degrees
 * and a radius axis (ValueAxis) from the centre to the edge of the largest circle that fits the
 * plane. MapPolarPoint turns data values into screen points, and spokes, polygon grid lines and
 * both sets of tick labels are all placed through it. ComputeLayoutBounds must run before drawing,
 * because it sets the margins around the circle from the angle labels' sizes, which changes Width
 * and Height and so the radius.
 */
using System;
using System.Linq;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;


internal class PolarChartPlane : DmlChartRendererBase
{
    internal PolarChartPlane(DmlChartAxis primaryAxis, DmlChartAxis secondaryAxis, ChartRenderContext context, RectangleF plotRectangle, bool bClustered)
        : base(primaryAxis, secondaryAxis, context, plotRectangle)
    {
        // The clustered flag is kept only as BarDrawingSeries; nothing else in this class reads
        // it.
        this.BarDrawingSeries = bClustered;
    }

    #region 公有属性

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// Uses the smaller side so the circle fits the plane; for a 200 by 100 plane the radius is 50.
    /// </summary>
    internal float GetRadius()
    {

        if (this.Width<=Height)
        {
            return Width / 2;
        }
        else
        {
            return Height / 2;
        }
    }

    /// <summary>
    /// Screen distance between adjacent radius ticks; for example, 5 ticks on a radius of 50 gives
    /// 50 / 4 = 12.5.
    /// </summary>
    private float CategoryMidPorint
    {
        get
        {
            return GetRadius() / (ValueAxis.TickMarks.Length - 1);
        }
    }

    /// <summary>
    /// Label stride for the radius axis, derived from how much room each tick gets on screen;
    /// DrawDataPoints labels only every TickStep-th tick.
    /// </summary>
    private int TickStep
    {
        get
        {
            return TickCalculator.CalculateStep(CategoryMidPorint, ValueAxis.TextProperties, m_RenderContext);
        }
    }
    /// <summary>
    /// Pixels per radius-axis unit: a radius of 50 over a span of 10 gives 5.
    /// </summary>
    private float AxisRadianStep
    {
        get
        {
            return GetRadius() / ValueAxis.Span;
        }
    }

    /// <summary>
    /// Degrees per angle-axis unit: a span of 12 gives 30 degrees per unit.
    /// </summary>
    private float AxisAngleStep
    {
        get
        {
            return (float)360 / PolarValueAxis.Span;
        }
    }

    /// <summary>
    /// Swaps the arguments when the category axis is vertical, so MapPolarPoint always gets the
    /// angle value first and the radius value second.
    /// </summary>
    public override PointF MapToPoint(float x, float y)
    {

        float valueX;
        float valueY;
        if (IsCategoryAxisHorz)
        {
            valueX = x;
            valueY = y;
        }
        else// IsCategoryAxisVert
        {
            valueY = x;
            valueX = y;
        }
        return MapPolarPoint(valueX, valueY);
    }
    
    /// <summary>
    /// Both values are first shifted by their axis minimum. With an angle step of 30 and a radius
    /// step of 5, the input (3, 4) gives an angle of 90 and a radius of 20. The point is then read
    /// from an ArcShape on a circle of that radius around the centre, starting at -90 degrees and
    /// sweeping by the angle. A zero radius goes straight to the centre, before the arc is built.
    /// </summary>
    private PointF MapPolarPoint(float x, float y)
    {
        x = x - PolarValueAxis.Min;
        y = y - ValueAxis.Min;
        if (ColorMath.IsZero((double)y))
        {
            return GetCenter();
        }


        float angle = x* AxisAngleStep;
        float radis = y* AxisRadianStep;

        PointF center = this.GetCenter();
        RectangleF ellipseRect = new RectangleF(center.X - radis, center.Y - radis, radis * 2, radis * 2);
        ArcShape arcMapper = new ArcShape(ellipseRect, -90, angle);
        return arcMapper.StartPosition;
    }
    public override PointF GetCenter()
    {
        return new PointF(this.Left + Width / 2, this.Top + Height / 2);
    }

    #endregion

    #region 坐标绘制

    /// <summary>
    /// Draws one spoke per angle tick, from the centre out to the radius-axis maximum, then draws
    /// that tick's label.
    /// </summary>
    protected override void DrawCategoryLabels()
    {
        PointF ct = this.GetCenter();
        foreach (DmlChartTickMark tickMark in PolarValueAxis.TickMarks)
        {
            PointF end = MapPolarPoint(tickMark.ValueKeyRaw, ValueAxis.Max);
            DrawLine(ct, end, ValueAxis.LineFormat);
            DrawTickMarkLabel(tickMark, false);
        }
    }

    protected override void DrawDataPoints()
    {
        for (int i = 0; i < ValueAxis.TickMarks.Length; i++)
        {
            if (i % TickStep == 0)
            {
                DrawTickMarkLabel(ValueAxis.TickMarks[i], true);
            }
        }
    }

    /// <summary>
    /// Radius labels sit on the spoke at the angle-axis maximum, just left of the point and
    /// vertically centred on it. Angle labels go on the outer circle: above it at 0 degrees, right
    /// of it below 180, below it at exactly 180, and left of it between 180 and 360. Any other
    /// angle leaves the label's corner at the point itself.
    /// </summary>
    protected override void DrawAxisData(DmlChartTickMark tickMark, bool bValueAxis)
    {
        DmlChartAxis axis = bValueAxis ? ValueAxis : PolarValueAxis;
        float angleValue = bValueAxis ? PolarValueAxis.Max : tickMark.ValueKeyRaw;
        float radiusValue = bValueAxis ? tickMark.ValueKeyRaw : ValueAxis.Max;
        PointF pont = MapPolarPoint(angleValue, radiusValue);
        PointF location = pont;
        ChartLabel label = tickMark.CreateLabel(m_RenderContext.Graphics, axis.TextProperties, axis.LineFormat, m_RenderContext);
        if (bValueAxis)
        {
            location = new PointF(pont.X - (label.Bounds.Width + LabelSideGap), pont.Y - label.Bounds.Height / 2);
        }
        else
        {
            float angle = (tickMark.ValueKeyRaw - PolarValueAxis.Min) * AxisAngleStep;
            if (angle == 0)
            {
                location = new PointF(pont.X - label.Bounds.Width / 2, pont.Y - (label.Bounds.Height + LabelGap));
            }
            else if (angle > 0 && angle < 180)
            {
                location = new PointF(pont.X + LabelGap, pont.Y - label.Bounds.Height / 2);
            }
            else if (angle == 180)
            {
                location = new PointF(pont.X - label.Bounds.Width / 2, pont.Y + LabelGap);
            }
            else if (angle > 180 && angle < 360)
            {
                location = new PointF(pont.X - label.Bounds.Width - LabelGap, pont.Y - label.Bounds.Height / 2);
            }
        }
        label.Shape.Transform.Translate(location.X, location.Y);
        m_RenderContext.Shapes.Add((ChartShape)label.Shape);
    }

    #endregion

    #region 图绘制
    /// <summary>
    /// Minor grid lines are added before major ones, so the major lines come later in the shape
    /// list.
    /// </summary>
    protected override void DrawAxes()
    {
        if (ValueAxis.MinorGridLines != null)
        {
            DrawGridLines(false);
        }
        if (ValueAxis.MajorGridLines != null)
        {
            DrawGridLines(true);
        }
    }

    /// <summary>
    /// Each radius tick gives a closed polygon through every angle tick at that radius, so the grid
    /// is drawn as polygons, not circles.
    /// </summary>
    private void DrawGridLines(bool bMajor)
    {
        DmlChartTickMark[] tickMarks = bMajor ? ValueAxis.TickMarks : ValueAxis.MinorTickMarks;
        DmlChartGridLines gridLines = bMajor ? ValueAxis.MajorGridLines : ValueAxis.MinorGridLines;
        foreach (DmlChartTickMark tickMark in tickMarks)
        {
            PointF[] pointsBorder = new PointF[PolarValueAxis.TickMarks.Length];
            for (int i = 0; i < PolarValueAxis.TickMarks.Length; i++)
            {
                DmlChartTickMark category = PolarValueAxis.TickMarks[i];
                pointsBorder[i] = MapPolarPoint(category.ValueKeyRaw, tickMark.ValueKeyRaw);
            }
            DrawPolygon(pointsBorder, gridLines, bMajor);
        }
    }

    #endregion

    #region 布局算法
    protected override void ResetLayout()
    {
    }

    /// <summary>
    /// Grows each margin to fit the angle labels. Labels at 0 or 180 degrees stick out by half
    /// their width on both sides. Other labels stick out on their own side by labelWidth - (R -
    /// |sin|·R). With R = 50, a label at 90 degrees needs its full width, and one at 30 degrees
    /// needs its width minus 25.
    /// </summary>
    protected override void ComputeLayoutBounds()
    {
        float top = TopIndent + LabelGap;
        Top = top;
        foreach (DmlChartTickMark tickMark in PolarValueAxis.TickMarks)
        {
            float angle = (tickMark.ValueKeyRaw - PolarValueAxis.Min) * AxisAngleStep;
            double radian = ColorMath.ToRadians(angle);
            ChartLabel label = tickMark.CreateLabel(m_RenderContext.Graphics, PolarValueAxis.TextProperties, PolarValueAxis.LineFormat, m_RenderContext);
            float labelWidth = label.Bounds.Width + LabelGap;
            if (angle == 0 || angle == 180)
            {
                Left = Math.Max(Left, labelWidth / 2 - GetRadius());
                Right = Math.Max(Right, labelWidth / 2 - GetRadius());
            }
            float overflow = labelWidth - (GetRadius() - (float)Math.Abs(Math.Sin(radian)) * GetRadius());
            if (angle > 0 && angle < 180)
            {
                Right = Math.Max(Right, overflow);
            }
            else if (angle > 180 && angle < 360)
            {
                Left = Math.Max(Left, overflow);
            }
            // Bottom is worked out from top, the radius and the cosine of the label's angle, and
            // it keeps the largest value seen across all ticks.
            float bottom = top - (GetRadius() + (float)Math.Cos(radian) * GetRadius());
            Bottom = Math.Max(Bottom, bottom);
        }
        AdjustInitPlotRectangle();
    }

    /// <summary>
    /// Centres the circle in PlotRectangle when both margins on an axis are smaller than the indent
    /// needed to centre it. If either margin is larger, the margins computed from the labels are
    /// kept.
    /// </summary>
    private void AdjustInitPlotRectangle()
    {
        float horzIndent = (PlotRectangle.Width - GetRadius() * 2) / 2;
        float vertIndent = (PlotRectangle.Height - GetRadius() * 2) / 2;
        if (Left < horzIndent && Right < horzIndent)
        {
            Left = horzIndent;
            Right = horzIndent;
        }

        if (Top < vertIndent && Bottom < vertIndent)
        {
            Top = vertIndent;
            Bottom = vertIndent;
        }
    }
    #endregion



}
