/*
 * Lays out and draws a polar chart plane. The plot axis maps to an angle swept across 360 degrees
 * of its scale range from the -90 degree start, and the secondary axis maps to a distance from the
 * centre. GetPolarPoint performs this mapping for every spoke, grid polygon and label.
 * ComputeLabelBounds grows the margins to fit the angle labels and then centres the circle, while
 * Radius is derived from the layout size. CreateSeriesGroup draws the spokes and angle labels,
 * CreateGridGroup draws the thinned value labels, and RenderSeries draws minor and then major grid
 * rings.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

/// <summary>
/// Polar
/// </summary>
internal class PolarChartPlane : ChartPlaneBase
{
    #region Ctor

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="renderer"></param>
    /// <param name="owner"></param>
    /// <param name="bounding"></param>
    /// <param name="scalable"></param>
    internal PolarChartPlane(ChartPlaneSource renderer, ChartStyle owner,
        RectangleF bounding, bool scalable)
        : base(renderer.Doc, renderer.VisualRendering,
        owner, bounding, scalable)
    {
        RefreshChartLayoutBounding();
    }

    #endregion

    #region Properties

    public override DmlChartPlaneType PlaneType
    {
        get
        {
            return DmlChartPlaneType.Polar;
        }
    }

    /// <summary>
    /// Radius of the polar area.
    /// </summary>
    internal float Radius
    {
        // Half of the smaller layout side keeps the circle inside the layout. For example, 300×200
        // gives a radius of 100.
        get
        {
            if (ChartLayoutWidth > ChartLayoutHeight)
            {
                return ChartLayoutHeight / 2f;
            }
            return ChartLayoutWidth / 2f;
        }
    }

    private float LabelSpacing
    {
        get
        {
            // Divides the radius by the number of gaps between secondary scale points. For
            // example, 5 points and a radius of 100 give 25 per step.
            return Radius / (ChartSecondaryContext.Scale.Points.Length - 1);
        }
    }

    private int LabelInterval
    {
        get
        {
            return ChartCalculator.GetLabelInterval(LabelSpacing, ChartSecondaryContext.Font, m_Renderer);
        }
    }

    private float RadiusRatio
    {
        get
        {
            // Pixels of radius per unit of the secondary scale range.
            return Radius / ChartSecondaryContext.Scale.Range;
        }
    }

    private float AngleRatio
    {
        get
        {
            // Degrees per unit of the plot scale range. For example, a range of 12 gives 30
            // degrees per unit.
            return 360f / ChartPlotContext.Scale.Range;
        }
    }

    #endregion

    #region Override
    public override PointF GetPoint(float x, float y)
    {
        // Without reversal, y is the angle and x is the radius. With reversal the two swap.
        float angle = isReversed ? x : y;
        float radius = isReversed ? y : x;
        return GetPolarPoint(angle, radius);
    }

    private PointF GetPolarPoint(float angle, float radius)
    {
        // Offsetting by the scale minimums maps the plot minimum to the start angle and the
        // secondary minimum to the centre.
        angle -= ChartPlotContext.Scale.Min;
        radius -= ChartSecondaryContext.Scale.Min;
        // A zero radius returns the centre directly instead of building a zero-size arc rectangle.
        if (MathUtil.IsZero((double)radius))
        {
            return GetCenterPoint();
        }
        float fromAngle = angle * AngleRatio;
        float toRadius = radius * RadiusRatio;
        PointF centerPoint = GetCenterPoint();
        RectangleF chartRect = new RectangleF(
            centerPoint.X - toRadius, centerPoint.Y - toRadius,
            toRadius * 2, toRadius * 2);
        // The arc starts at -90 degrees and sweeps fromAngle degrees, so its end point is the
        // mapped position. For example, range 0..4 and value 1 sweep 90 degrees.
        ArcSegment path = new ArcSegment(chartRect, -90, fromAngle);

        PointF point = path.GetEndPointF();

        return point;
    }

    public override PointF GetCenter()
    {
        // The X offset is leftBound, and the Y offset is rightBound, which ComputeLabelBounds
        // first sets to the label height plus the gap.
        return new PointF(leftBound + ChartLayoutWidth / 2,
            rightBound + ChartLayoutHeight / 2);
    }

    protected override ChartElement CreateSeriesGroup()
    {
        PointF center = GetCenterPoint();
        ChartElement cglShape = new ChartElement();
        m_Renderer.PushElement(cglShape);
        // One spoke runs from the centre to the outer radius (secondary Max) for each plot scale
        // point, each with its angle label.
        foreach (ChartPoint item in ChartPlotContext.Scale.Points)
        {
            PointF point = GetPolarPoint(item.Value, ChartSecondaryContext.Scale.Max);
            DrawLine(center, point, ChartSecondaryContext.Style);
            DrawAxisLabel(item, false);
        }
        m_Renderer.PopElement();
        return cglShape;
    }

    protected override ChartElement CreateGridGroup()
    {
        ChartElement gridShape = new ChartElement();
        m_Renderer.PushElement(gridShape);
        for (int i = 0; i < ChartSecondaryContext.Scale.Points.Length; i++)
        {
            // Only every LabelInterval-th value label is drawn. For example, an interval of 2
            // draws indices 0, 2, 4 and so on.
            if (i % LabelInterval == 0)
            {
                DrawAxisLabel(ChartSecondaryContext.Scale.Points[i], true);
            }
        }
        m_Renderer.PopElement();
        return gridShape;
    }

    protected override void DrawDataLabel(ChartPoint item, bool isValueLabel)
    {
        // Value labels sit along the spoke at the plot axis Max angle, and angle labels sit on the
        // outer radius.
        ChartAxis axis = isValueLabel ? ChartSecondaryContext : ChartPlotContext;
        float angleValue = isValueLabel ? ChartPlotContext.Scale.Max : item.Value;
        float radiusValue = isValueLabel ? item.Value : ChartSecondaryContext.Scale.Max;

        PointF anchor = GetPolarPoint(angleValue, radiusValue);
        PointF location = anchor;
        TextLabel label = item.CreateLabel(m_Renderer.Graphics, axis.Font, axis.Style, m_Renderer);

        if (isValueLabel)
        {
            // A value label is right-aligned one label gap to the left of its anchor and centred
            // vertically on it.
            location = new PointF(
                anchor.X - (label.Bounds.Width + ChartSecondaryContext.LabelGap),
                anchor.Y - label.Bounds.Height / 2f);
        }
        else
        {
            // Labels are placed by exact angle: 0 goes above, (0,180) to the right, 180 below and
            // (180,360) to the left. Any other angle, such as exactly 360, leaves the label at the
            // anchor.
            float angle = (item.Value - ChartPlotContext.Scale.Min) * AngleRatio;
            if (angle == 0f)
            {
                location = new PointF(
                    anchor.X - label.Bounds.Width / 2f,
                    anchor.Y - (label.Bounds.Height + ChartPlotContext.LabelGap));
            }
            else if (angle > 0f && angle < 180f)
            {
                location = new PointF(
                    anchor.X + ChartPlotContext.LabelGap,
                    anchor.Y - label.Bounds.Height / 2f);
            }
            else if (angle == 180f)
            {
                location = new PointF(
                    anchor.X - label.Bounds.Width / 2f,
                    anchor.Y + ChartPlotContext.LabelGap);
            }
            else if (angle > 180f && angle < 360f)
            {
                location = new PointF(
                    anchor.X - label.Bounds.Width - ChartPlotContext.LabelGap,
                    anchor.Y - label.Bounds.Height / 2f);
            }
        }

        label.Element.Transform.Translate(location.X, location.Y);
        m_Renderer.CurrentElement.Add(label.Element);
    }

    protected override void ResetLayout()
    {
    }

    protected override void RenderSeries()
    {
        // Minor rings are drawn before major ones, so major rings are painted over them.
        if (ChartSecondaryContext.MinorGridLines != null)
        {
            DrawGridLines(false);
        }
        if (ChartSecondaryContext.MajorGridLines != null)
        {
            DrawGridLines(true);
        }
    }

    private void DrawGridLines(bool major)
    {
        ChartPoint[] radialItems = major
            ? ChartSecondaryContext.Scale.Points
            : ChartSecondaryContext.Scale.MinorPoints;
        AxisLabelStyle style = major
            ? ChartSecondaryContext.MajorGridLines
            : ChartSecondaryContext.MinorGridLines;

        foreach (ChartPoint radialItem in radialItems)
        {
            // Each ring is a polygon through the plot scale angles at one radius, not a true
            // circle.
            PointF[] path = new PointF[ChartPlotContext.Scale.Points.Length];
            for (int i = 0; i < ChartPlotContext.Scale.Points.Length; i++)
            {
                ChartPoint angleItem = ChartPlotContext.Scale.Points[i];
                path[i] = GetPolarPoint(angleItem.Value, radialItem.Value);
            }
            DrawPolygon(path, style, major);
        }
    }

    protected override void ComputeLabelBounds()
    {
        // rightBound is reset here, while the other margins only grow through Math.Max from their
        // current values.
        float labelHeight = ChartPlotContext.LabelHeight + ChartPlotContext.LabelGap;
        rightBound = labelHeight;

        foreach (ChartPoint item in ChartPlotContext.Scale.Points)
        {
            float angle = (item.Value - ChartPlotContext.Scale.Min) * AngleRatio;
            double radians = MathUtil.ToRadians(angle);
            TextLabel label = item.CreateLabel(m_Renderer.Graphics,
                ChartPlotContext.Font, ChartPlotContext.Style, m_Renderer);
            float labelWidth = label.Bounds.Width + ChartPlotContext.LabelGap;

            // Labels at 0 or 180 degrees are centred horizontally, so only the half width that
            // exceeds the radius needs extra margin.
            if (angle == 0f || angle == 180f)
            {
                leftBound = Math.Max(leftBound, labelWidth / 2f - Radius);
                topBound = Math.Max(topBound, labelWidth / 2f - Radius);
            }

            // This is the label width minus the horizontal room between the label's point and the
            // edge of the circle's square. For example, with radius 100 at 30 degrees the room is
            // 50, so a 70-wide label overflows by 20.
            float overflow = labelWidth - (Radius - (float)Math.Abs(Math.Sin(radians)) * Radius);
            if (angle > 0f && angle < 180f)
            {
                topBound = Math.Max(topBound, overflow);
            }
            else if (angle > 180f && angle < 360f)
            {
                leftBound = Math.Max(leftBound, overflow);
            }

            // Radius + cos·Radius is the vertical room below the point. At 180 degrees cos is -1,
            // so the whole label height becomes bottom margin.
            float bottomOverflow = labelHeight - (Radius + (float)Math.Cos(radians) * Radius);
            bottomBound = Math.Max(bottomBound, bottomOverflow);
        }

        CenterPlotArea();
    }

    private void CenterPlotArea()
    {
        // A negative radius zeroes all four margins. The method then continues to the centring
        // steps.
        if (Radius < 0f)
        {
            leftBound = 0f;
            topBound = 0f;
            rightBound = 0f;
            bottomBound = 0f;
        }

        // This is the slack between each bounding side and the diameter. For example, a width of
        // 300 and a radius of 100 give 50 on each side. When both paired margins are smaller than
        // the slack, both are raised to it to centre the circle.
        float horizontal = (m_Bounding.Width - Radius * 2f) / 2f;
        float vertical = (m_Bounding.Height - Radius * 2f) / 2f;

        if (leftBound < horizontal && topBound < horizontal)
        {
            leftBound = horizontal;
            topBound = horizontal;
        }

        if (rightBound < vertical && bottomBound < vertical)
        {
            rightBound = vertical;
            bottomBound = vertical;
        }
    }

    #endregion
}
