/*
 * Lays out and draws a polar chart plane. Each value maps to a point on a circle whose radius is
 * half the smaller side of the plot area: one coordinate sets the angle and the other sets the
 * distance from the center. Layout first grows the plot margins so the category labels around the
 * rim fit, then centers the circle when the margins leave spare room. Drawing adds polygon rings
 * for the value gridlines, a spoke for each category, and the axis labels.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartRenderer : ChartPlaneBase
{
    internal PolarChartRenderer(ChartAxis horizontalAxis, ChartAxis verticalAxis, PlaneContext context, RectangleF baseRect, bool isCircular)
        : base(horizontalAxis, verticalAxis, context, baseRect)
    {
        IsCircular = isCircular;
    }

    public override DmlChartPlaneType Type
    {
        get { return DmlChartPlaneType.Polar; }
    }

    /// <summary>
    /// Half of the smaller plot side, so the circle always fits; a 400 by 300 plot gives 150.
    /// </summary>
    internal float GetRadius()
    {
        return Math.Min(Width / 2, Height / 2);
    }

    /// <summary>
    /// Radial spacing between neighbouring major value rings; radius 150 with 5 major units gives
    /// 37.5.
    /// </summary>
    float Step
    {
        get
        {
            return GetRadius() / (m_vAxis.MajorUnits.Length - 1);
        }
    }

    /// <summary>
    /// Used by RenderCategories as the stride when choosing which value labels to draw.
    /// </summary>
    int DivisionCount
    {
        get
        {
            return AxisMath.Ceiling(Step, m_vAxis.TextProperties, m_context);
        }
    }

    /// <summary>
    /// Radius 150 over a value range of 100 gives 1.5 per unit.
    /// </summary>
    float RadiusPerUnit
    {
        get
        {
            return GetRadius() / m_vAxis.Range;
        }
    }

    /// <summary>
    /// A category range of 12 gives 30 degrees per unit.
    /// </summary>
    float DegreePerUnit
    {
        get
        {
            return 360f / hAxis.Range;
        }
    }

    public override PointF MapToPoint(float x, float y)
    {
        // With the circular flag set, x is the angle and y the radius; otherwise the roles swap.
        float angleValue = m_isCicular ? x : y;
        float radiusValue = m_isCicular ? y : x;
        return GetCoordinates(angleValue, radiusValue);
    }

    private PointF GetCoordinates(float x, float y)
    {
        // Offsetting by the minimums puts the axis minimum at angle 0 and at the center.
        x -= hAxis.Minimum;
        y -= m_vAxis.Minimum;
        // A zero radius is returned as the center directly rather than built from a zero-sized
        // arc.
        if (MathUtil2.IsZero(y))
        {
            return GetPlotCenter();
        }
        float angle = x * DegreePerUnit;
        float radius = y * RadiusPerUnit;
        PointF center = GetPlotCenter();
        // For example, category 3 of range 12 and value 50 of range 100 at radius 150 give a 90
        // degree sweep on a 150-wide square around the center. The arc starts at -90 degrees and
        // its end point is the result.
        RectangleF arc = new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
        ArcGeometry arcShape = new ArcGeometry(arc, -90d, angle);
        return arcShape.EndPoint;
    }

    public override PointF GetCenter()
    {
        return new PointF(plotRectLeft + Width / 2, plotRectTop + Height / 2);
    }

    protected override void LayoutCategoryLabels()
    {
        PointF center = GetPlotCenter();
        foreach (DataPoint point in hAxis.MajorUnits)
        {
            // Each spoke runs from the center to the outer ring at the value-axis maximum.
            PointF endPoint = GetCoordinates(point.Value, m_vAxis.Maximum);
            DrawGridline(center, endPoint, m_vAxis.Format);
            RenderAxisLabel(point, false);
        }
    }

    protected override void RenderCategories()
    {
        for (int i = 0; i < m_vAxis.MajorUnits.Length; i++)
        {
            // With a stride of 2, only labels 0, 2, 4 and so on are drawn.
            if (i % DivisionCount == 0)
            {
                RenderAxisLabel(m_vAxis.MajorUnits[i], true);
            }
        }
    }

    protected override void DrawLabel(DataPoint point, bool isValueAxis)
    {
        ChartAxis axis = isValueAxis ? m_vAxis : hAxis;
        // Value labels sit along the spoke at the category maximum; category labels sit on the
        // outer ring.
        float x = isValueAxis ? hAxis.Maximum : point.Value;
        float y = isValueAxis ? point.Value : m_vAxis.Maximum;
        PointF anchor = GetCoordinates(x, y);
        PointF txtPoint = anchor;
        TextElement text = point.CreateText(m_context.TextRenderer, axis.TextProperties, axis.Format, m_context);
        if (isValueAxis)
        {
            // Value labels go left of their anchor, vertically centered.
            txtPoint = new PointF(anchor.X - (text.Bounds.Width + labelGap), anchor.Y - text.Bounds.Height / 2f);
        }
        else
        {
            float angle = (point.Value - hAxis.Minimum) * DegreePerUnit;
            // Category labels are placed by angle: above at 0, right for 0 to 180, below at 180,
            // left for 180 to 360. Any other angle leaves the text at the anchor.
            if (angle == 0f)
            {
                txtPoint = new PointF(anchor.X - text.Bounds.Width / 2f, anchor.Y - (text.Bounds.Height + labelOffset));
            }
            else if (angle > 0f && angle < 180f)
            {
                txtPoint = new PointF(anchor.X + labelOffset, anchor.Y - text.Bounds.Height / 2f);
            }
            else if (angle == 180f)
            {
                txtPoint = new PointF(anchor.X - text.Bounds.Width / 2f, anchor.Y + labelOffset);
            }
            else if (angle > 180f && angle < 360f)
            {
                txtPoint = new PointF(anchor.X - text.Bounds.Width - labelOffset, anchor.Y - text.Bounds.Height / 2f);
            }
        }
        text.Shape.Transform.Translate(txtPoint.X, txtPoint.Y);
        m_context.Canvas.Add((ShapeElement)text.Shape);
    }

    protected override void RenderScaleLineAndValueText()
    {
    }

    protected override void DrawPlane()
    {
        // Minor rings are drawn first, so major rings are added after them.
        if (m_vAxis.MinorGridlines != null)
        {
            DrawGridRings(false);
        }
        if (m_vAxis.MajorGridlines != null)
        {
            DrawGridRings(true);
        }
    }

    private void DrawGridRings(bool major)
    {
        DataPoint[] units = major ? m_vAxis.MajorUnits : m_vAxis.MinorUnits;
        TextStyle style = major ? m_vAxis.MajorGridlines : m_vAxis.MinorGridlines;
        // Each ring is a polygon through every category angle at that value, not a true circle.
        foreach (DataPoint unit in units)
        {
            PointF[] polygon = new PointF[hAxis.MajorUnits.Length];
            for (int i = 0; i < hAxis.MajorUnits.Length; i++)
            {
                DataPoint category = hAxis.MajorUnits[i];
                polygon[i] = ToPlanePoint(category.Value, unit.Value);
            }
            DrawGridPolygon(polygon, style, major);
        }
    }

    protected override void CalculateLayout()
    {
        // The top margin reserves one label height plus the offset for the label at angle 0.
        float top = labelHeight + labelOffset;
        plotRectTop = top;
        DataPoint[] points = hAxis.MajorUnits;
        for (int i = 0; i < points.Length; i++)
        {
            DataPoint point = points[i];
            float angle = (point.Value - hAxis.Minimum) * DegreePerUnit;
            double radians = MathUtil2.ConvertAngleToRadians(angle);
            TextElement text = point.CreateText(m_context.TextRenderer, hAxis.TextProperties, hAxis.Format, m_context);
            float labelWidth = text.Bounds.Width + labelOffset;
            if (angle == 0f || angle == 180f)
            {
                // Labels at 0 and 180 are centered on the spoke, so they need side margin only
                // where half their width exceeds the radius.
                plotRectLeft = Math.Max(plotRectLeft, labelWidth / 2f - GetRadius());
                plotRectRight = Math.Max(plotRectRight, labelWidth / 2f - GetRadius());
            }
            // Sine gives the anchor's horizontal distance from the center. With radius 100 at 90
            // degrees, the margin is the full label width; at 30 degrees it is the label width
            // minus 50.
            float sideMargin = labelWidth - (GetRadius() - (float)Math.Abs(Math.Sin(radians)) * GetRadius());
            if (angle > 0f && angle < 180f)
            {
                plotRectRight = Math.Max(plotRectRight, sideMargin);
            }
            else if (angle > 180f && angle < 360f)
            {
                plotRectLeft = Math.Max(plotRectLeft, sideMargin);
            }
            float bottom = top - (GetRadius() + (float)Math.Cos(radians) * GetRadius());
            plotRectBottom = Math.Max(plotRectBottom, bottom);
        }
        // Centering runs after the label margins are known, so it can tell whether spare room
        // remains.
        CenterPlot();
    }

    private void CenterPlot()
    {
        // Margins that would center the diameter; a 500-wide chart with radius 150 gives 100 per
        // side. They apply only when both existing margins are smaller, so margins grown for
        // labels stay.
        float horizontalMargin = (chartRect.Width - GetRadius() * 2f) / 2f;
        float verticalMargin = (chartRect.Height - GetRadius() * 2f) / 2f;
        if (plotRectLeft < horizontalMargin && plotRectRight < horizontalMargin)
        {
            plotRectLeft = horizontalMargin;
            plotRectRight = horizontalMargin;
        }
        if (plotRectTop < verticalMargin && plotRectBottom < verticalMargin)
        {
            plotRectTop = verticalMargin;
            plotRectBottom = verticalMargin;
        }
    }
}
