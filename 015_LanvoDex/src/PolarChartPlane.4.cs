/*
 * Draws a polar chart plane: category values map to angles around a circle and values map to
 * distances from its centre. GetActualPoint is the single mapping every drawing step uses, whether
 * for spokes, labels or polygon grid rings. LayoutPlane first widens the plot-area margins so
 * category labels fit outside the circle, then centres the circle when both margins on an axis are
 * small. The radius always comes from the current plane size, so spacings are recomputed on each
 * access rather than stored.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : ChartPlane
{

    internal PolarChartPlane(ChartAxis primaryAxis, ChartAxis secondaryAxis, ChartBounds bounds, RectangleF rectf, bool iscircle)
        : base(primaryAxis, secondaryAxis, bounds, rectf)
    {
        Init(iscircle);
    }

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// The radius is half the shorter plane side, so the circle always fits; a 400 by 300 plane
    /// gives 150.
    /// </summary>
    internal float GetRadius()
    {
        if (PlaneWidth > PlaneHeight)
        {
            return PlaneHeight / 2f;
        }
        else
        {
            return PlaneWidth / 2f;
        }
    }

    /// <summary>
    /// Splits the radius evenly between major value ticks; 150 over 6 ticks gives 30 per gap.
    /// </summary>
    private float MajorTickSpacingOnRadius
    {
        get
        {
            return GetRadius() / (valueAxis.GetMajorItems().Length - 1);
        }
    }

    private int RadialTickInterval
    {
        get
        {
            return ChartMath.GetLabelInterval(MajorTickSpacingOnRadius, valueAxis.GetTextFormat(), context);
        }
    }

    /// <summary>
    /// With a value span of 50 and radius 150, each value unit moves a point 3 units outward.
    /// </summary>
    private float RadiusSpacingPerValue
    {
        get
        {
            return GetRadius() / valueAxis.GetSpan();
        }
    }

    /// <summary>
    /// The whole category span covers one full turn; a span of 4 gives 90 degrees per category
    /// unit.
    /// </summary>
    private float AngleSpacingPerCategory
    {
        get
        {
            return 360f / categoryAxis.GetSpan();
        }
    }

    /// <summary>
    /// Sorts the coordinates by which one holds the category, so callers can pass chart coordinates
    /// in either orientation.
    /// </summary>
    public override PointF GetPointAt(float x, float y)
    {
        float angleValue = categoryOnX ? x : y;
        float radiusValue = categoryOnX ? y : x;
        return GetActualPoint(angleValue, radiusValue);
    }

    /// <summary>
    /// Both values are made relative to their axis minimum first, so the minimum value sits at the
    /// centre and the minimum category sits at angle 0.
    /// </summary>
    private PointF GetActualPoint(float x, float y)
    {
        x = x - categoryAxis.GetMinimum();
        y = y - valueAxis.GetMinimum();
        // A zero radius skips building a degenerate arc and returns the centre directly.
        if (AngleMath.IsZero(y))
        {
            return GetCenter();
        }
        else
        {
            float angle = x * AngleSpacingPerCategory;
            float deltaRadius = y * RadiusSpacingPerValue;
            PointF center = GetCenter();

            RectangleF rectf = new RectangleF(center.X - deltaRadius, center.Y - deltaRadius, deltaRadius * 2, deltaRadius * 2);

            // The arc starts at -90 degrees, so angle 0 lands straight above the centre, on a
            // circle whose radius is deltaRadius.
            EllipseArc arc = new EllipseArc(rectf, -90d, angle);

            return arc.GetEndPoint();
        }

    }

    public override PointF GetCenter()
    {
        return new PointF((this.plotareaLeft + PlaneWidth / 2f), (this.plotareaTop + PlaneHeight / 2f));
    }

    protected override void DrawCategoryLabels()
    {
        PointF center = GetCenter();
        foreach (ChartItem tick in categoryAxis.GetMajorItems())
        {
            // Each spoke runs from the centre to the outer ring at the value maximum.
            PointF p = GetActualPoint(tick.GetValue(), valueAxis.GetMaximum());
            DrawLine(center, p, valueAxis.GetLineStyle());
            DrawLabel(tick, false);
        }
    }

    protected override void DrawSeries()
    {
        for (int x = 0; x < valueAxis.GetMajorItems().Length; x++)
        {
            // Labels only every RadialTickInterval-th ring; index 0 always passes the test.
            if (x % RadialTickInterval == 0)
            {
                DrawLabel(valueAxis.GetMajorItems()[x], true);
            }
        }
    }

    protected override void DrawItemLabel(ChartItem item, bool isValueAxis)
    {
        ChartAxis axis = isValueAxis ? valueAxis : categoryAxis;
        // Value labels sit at the maximum category angle, which is one full turn and therefore the
        // same spot as angle 0 at the top.
        float angleValue = isValueAxis ? categoryAxis.GetMaximum() : item.GetValue();
        float radiusValue = isValueAxis ? item.GetValue() : valueAxis.GetMaximum();
        PointF p = GetActualPoint(angleValue, radiusValue);
        PointF newoffset = p;
        TextLabel textele = item.CreateLabel(context.GetGraphics(), axis.GetTextFormat(), axis.GetLineStyle(), context);
        RectangleF bounds = textele.GetBounds();

        // Value labels go left of their point, vertically centred, so they sit beside the vertical
        // spoke.
        if (isValueAxis)
        {
            newoffset = new PointF(p.X - (bounds.Width + LabelGap), p.Y - bounds.Height / 2f);
        }
        else
        {
            float angle = (item.GetValue() - categoryAxis.GetMinimum()) * AngleSpacingPerCategory;
            // Category labels are pushed outward from the ring: centred above at 0, right for 0 to
            // 180, centred below at 180 and left for 180 to 360. Any other angle leaves the
            // label's corner at the point.
            if (angle == 0f)
            {
                newoffset = new PointF(p.X - bounds.Width / 2f, p.Y - (bounds.Height + Gap));
            }
            else if (angle > 0f && angle < 180f)
            {
                newoffset = new PointF(p.X + Gap, p.Y - bounds.Height / 2f);
            }
            else if (angle == 180f)
            {
                newoffset = new PointF(p.X - bounds.Width / 2f, p.Y + Gap);
            }
            else if (angle > 180f && angle < 360f)
            {
                newoffset = new PointF(p.X - bounds.Width - Gap, p.Y - bounds.Height / 2f);
            }
        }

        textele.GetElement().GetTransform().Translate(newoffset.X, newoffset.Y);
        context.GetContents().Add((IContentItem)textele.GetElement());
    }

    protected override void DrawBackground()
    {
    }

    protected override void RenderLayers()
    {
        // Minor rings are drawn before major rings so the major ones are added later.
        if (valueAxis.GetMinorGridLines() != null)
        {
            DrawValueGrid(false);
        }
        if (valueAxis.GetMajorGridLines() != null)
        {
            DrawValueGrid(true);
        }
    }

    private void DrawValueGrid(bool major)
    {
        ChartItem[] items = major ? valueAxis.GetMajorItems() : valueAxis.GetMinorItems();
        GridLineFormat format = major ? valueAxis.GetMajorGridLines() : valueAxis.GetMinorGridLines();
        foreach (ChartItem item in items)
        {
            // Each ring is a polygon through one point per category tick at this value's radius,
            // not a true circle.
            PointF[] points = new PointF[categoryAxis.GetMajorItems().Length];
            for (int index = 0; index < categoryAxis.GetMajorItems().Length; index++)
            {
                ChartItem category = categoryAxis.GetMajorItems()[index];
                points[index] = GetActualPoint(category.GetValue(), item.GetValue());
            }
            DrawGridPolygon(points, format, major);
        }
    }

    protected override void LayoutPlane()
    {
        float top = headerHeight + Gap;
        plotareaTop = top;
        foreach (ChartItem t in categoryAxis.GetMajorItems())
        {
            float angle = (t.GetValue() - categoryAxis.GetMinimum()) * AngleSpacingPerCategory;
            double radian = AngleMath.ToRadians(angle);
            TextLabel label = t.CreateLabel(context.GetGraphics(), categoryAxis.GetTextFormat(), categoryAxis.GetLineStyle(), context);
            float labelWidth = label.GetBounds().Width + Gap;

            // A label at the top or bottom is centred on its point, so only the part of its
            // half-width wider than the radius needs side room.
            if (angle == 0f || angle == 180f)
            {
                plotareaLeft = Math.Max(plotareaLeft, labelWidth / 2f - GetRadius());
                plotareaRight = Math.Max(plotareaRight, labelWidth / 2f - GetRadius());
            }

            // Measures how far a label reaches past the circle's widest edge; with radius 100 at
            // 30 degrees, the point is 50 in from that edge, so a 70-wide label overflows by 20.
            float overflow = labelWidth - (GetRadius() - (float)Math.Abs(Math.Sin(radian)) * GetRadius());
            if (angle > 0f && angle < 180f)
            {
                plotareaRight = Math.Max(plotareaRight, overflow);
            }
            else if (angle > 180f && angle < 360f)
            {
                plotareaLeft = Math.Max(plotareaLeft, overflow);
            }

            // Math.Max keeps the largest requirement across all labels.
            float bottom = top - (GetRadius() + (float)Math.Cos(radian) * GetRadius());
            plotareaBottom = Math.Max(plotareaBottom, bottom);
        }

        AdjustCenterPointByPlotareaRect();
    }

    private void AdjustCenterPointByPlotareaRect()
    {
        float horizontalBuffer, verticalBuffer;
        RectangleF plotArea = plotareaRect;
        // Half of the space the circle leaves free; a plot area 500 wide with radius 150 gives 100
        // on each side.
        horizontalBuffer = (plotArea.Width - GetRadius() * 2) / 2;
        verticalBuffer = (plotArea.Height - GetRadius() * 2) / 2;

        // The circle is centred only when both margins are below the buffer, so a margin already
        // raised for labels is kept.
        if (plotareaLeft < horizontalBuffer && plotareaRight < horizontalBuffer)
        {
            plotareaLeft = horizontalBuffer;
            plotareaRight = horizontalBuffer;
        }

        if (plotareaTop < verticalBuffer && plotareaBottom < verticalBuffer)
        {
            plotareaTop = verticalBuffer;
            plotareaBottom = verticalBuffer;
        }
    }
}
