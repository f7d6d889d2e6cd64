/*
 * Lays out and draws a polar chart plane: each angle-axis category becomes a spoke from the
 * centre, and each radial-axis category becomes a polygonal ring through those spokes. Measure
 * grows the pads so the rim labels fit, then CenterPlane spreads spare room evenly. Every drawing
 * step turns axis values into canvas points through GetPolarPoint. GetPoint is the entry for data
 * points and uses Is3D to pick which coordinate is the angle.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using System.Drawing;

internal class DmlChartPolarPlaneRenderer : DmlChartPlaneRenderer
{
    internal DmlChartPolarPlaneRenderer(DmlChartAxis categoryAxis, DmlChartAxis valueAxis, IChartEngine chartEngine, RectangleF clientBound, bool is3D)
        : base(categoryAxis, valueAxis, chartEngine, clientBound)
    {
        this.Is3D = is3D;
    }

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Polar; }
    }

    /// <summary>
    /// Half the shorter side of the chart area, so the whole circle fits; a 400 by 300 area gives
    /// 150.
    /// </summary>
    internal float PolarPlaneRadius
    {
        get
        {
            if (ChartWidth > ChartHeight)
                return ChartHeight / 2;
            else
                return ChartWidth / 2;
        }
    }

    private float LayerStep
    {
        get { return PolarPlaneRadius / (RadCategoryAxis.Categories.Length - 1); }
    }

    private int LayerCrossStep
    {
        get { return AxisLabelInterval.Compute(LayerStep, RadCategoryAxis.TextFormat, ChartEngine); }
    }

    private float RadiusStep
    {
        get { return PolarPlaneRadius / RadCategoryAxis.Density; }
    }

    /// <summary>
    /// Degrees per angle-axis unit; a density of 8 puts 45 degrees between neighbouring spokes.
    /// </summary>
    private float AngleCrossStep
    {
        get { return 360.0f / AngleCategoryAxis.Density; }
    }

    /// <summary>
    /// In 3D the first coordinate is the angle and the second the radius; otherwise the two roles
    /// swap.
    /// </summary>
    public override System.Drawing.PointF GetPoint(float x, float y)
    {
        float angle;
        float radius;

        if (Is3D)
        {
            angle = x;
            radius = y;
        }
        else
        {
            angle = y;
            radius = x;
        }

        return GetPolarPoint(angle, radius);
    }

    /// <summary>
    /// Both values are measured from their axis minimums, so the minimum radius lands on the
    /// centre. For example, angle density 4 and an index 2 above the minimum sweep 2 * 90 = 180
    /// degrees.
    /// </summary>
    private PointF GetPolarPoint(float angle, float radius)
    {
        angle -= AngleCategoryAxis.MinVal;
        radius -= RadCategoryAxis.MinVal;

        if (SystemMath.IsZero(radius))
            return ChartCenter;

        float movedA = angle * AngleCrossStep;
        float movedR = radius * RadiusStep;
        PointF rP = ChartCenter;
        RectangleF rect = new RectangleF(rP.X - movedR, rP.Y - movedR, movedR * 2, movedR * 2);

        DMath matrix = new DMath(rect, -90, movedA);
        return matrix.GetEquivalentPoint();
    }

    public override PointF ChartCenter
    {
        get
        {
            return new PointF(LeftPad + ChartWidth / 2, TopPad + ChartHeight / 2);
        }
    }

    protected override void DrawCategoryTitles()
    {
        PointF cc = ChartCenter;

        foreach (var category in AngleCategoryAxis.Categories)
        {
            PointF position = GetPolarPoint(category.Index, RadCategoryAxis.MaxVal);
            DrawLine(cc, position, RadCategoryAxis.Format);

            DrawAxisLabel(category, false);
        }
    }

    protected override void DrawValueTitles()
    {
        for (int i = 0; i < RadCategoryAxis.Categories.Length; i++)
        {
            // Only every LayerCrossStep-th ring gets a label, starting with the innermost; a step
            // of 2 labels indices 0, 2, 4 and so on.
            if (i % LayerCrossStep == 0)
                DrawAxisLabel(RadCategoryAxis.Categories[i], true);
        }
    }

    protected override void PlaceAxisLabel(ChartCategory category, bool isValueAxis)
    {
        DmlChartAxis axis = isValueAxis ? RadCategoryAxis : AngleCategoryAxis;
        // Value labels sit on the spoke at the angle-axis maximum, at their own radius. Angle
        // labels sit on the outer ring, at their own angle.
        float angle = isValueAxis ? AngleCategoryAxis.MaxVal : category.Index;
        float radius = isValueAxis ? category.Index : RadCategoryAxis.MaxVal;
        PointF point = GetPolarPoint(angle, radius);
        PointF position = point;
        ChartLabel label = category.CreateLabel(ChartEngine.Graphics, axis.TextFormat, axis.Format, ChartEngine);

        if (isValueAxis)
        {
            position = new PointF(point.X - (label.GetBounds().Width + LabelMargin), point.Y - label.GetBounds().Height / 2f);
        }
        else
        {
            float degrees = (category.Index - AngleCategoryAxis.MinVal) * AngleCrossStep;

            // Angle labels are pushed outward by range: above the point at 0 degrees, to the right
            // between 0 and 180, below at 180, and to the left between 180 and 360. Any other
            // angle leaves the label's corner on the point.
            if (degrees == 0f)
                position = new PointF(point.X - label.GetBounds().Width / 2f, point.Y - (label.GetBounds().Height + LabelGap));
            else if (degrees > 0f && degrees < 180f)
                position = new PointF(point.X + LabelGap, point.Y - label.GetBounds().Height / 2f);
            else if (degrees == 180f)
                position = new PointF(point.X - label.GetBounds().Width / 2f, point.Y + LabelGap);
            else if (degrees > 180f && degrees < 360f)
                position = new PointF(point.X - label.GetBounds().Width - LabelGap, point.Y - label.GetBounds().Height / 2f);
        }

        label.Element.Transform.Translate(position.X, position.Y);
        ChartEngine.Canvas.Add(label.Element);
    }

    protected override void OnMeasured()
    {
    }

    protected override void DrawGridLines()
    {
        if (RadCategoryAxis.MinorGridLines != null)
            DrawCircularGridLines(false);

        if (RadCategoryAxis.MajorGridLines != null)
            DrawCircularGridLines(true);
    }

    private void DrawCircularGridLines(bool isMajor)
    {
        ChartCategory[] layers = isMajor ? RadCategoryAxis.Categories : RadCategoryAxis.MinorCategories;
        ChartGridLines gridLines = isMajor ? RadCategoryAxis.MajorGridLines : RadCategoryAxis.MinorGridLines;

        // Each ring is a polygon joining the points at every angle category for that layer's
        // radius, so the rings have straight edges between spokes.
        foreach (ChartCategory layer in layers)
        {
            PointF[] points = new PointF[AngleCategoryAxis.Categories.Length];

            for (int i = 0; i < AngleCategoryAxis.Categories.Length; i++)
            {
                ChartCategory category = AngleCategoryAxis.Categories[i];
                points[i] = GetPolarPoint(category.Index, layer.Index);
            }

            DrawPolygon(points, gridLines, isMajor);
        }
    }

    protected override void Measure()
    {
        float top = TitleOffset + LabelGap;
        TopPad = top;

        foreach (ChartCategory category in AngleCategoryAxis.Categories)
        {
            float angle = (category.Index - AngleCategoryAxis.MinVal) * AngleCrossStep;
            double radians = SystemMath.DegreeToRadian(angle);
            ChartLabel label = category.CreateLabel(ChartEngine.Graphics, AngleCategoryAxis.TextFormat, AngleCategoryAxis.Format, ChartEngine);
            float width = label.GetBounds().Width + LabelGap;

            // Labels at 0 and 180 degrees are centred horizontally on their point, so each side
            // needs half the width beyond the radius.
            if (angle == 0f || angle == 180f)
            {
                LeftPad = Math.Max(LeftPad, width / 2f - PolarPlaneRadius);
                RightPad = Math.Max(RightPad, width / 2f - PolarPlaneRadius);
            }

            // Overflow is the label width minus R - |sin|*R. With radius 100, the full width
            // overflows at 90 degrees, and width minus 50 overflows at 30 degrees.
            float overflow = width - (PolarPlaneRadius - (float)Math.Abs(Math.Sin(radians)) * PolarPlaneRadius);

            if (angle > 0f && angle < 180f)
                RightPad = Math.Max(RightPad, overflow);
            else if (angle > 180f && angle < 360f)
                LeftPad = Math.Max(LeftPad, overflow);

            // With radius 100, bottom is top minus 200 at 0 degrees and equals top at 180 degrees.
            float bottom = top - (PolarPlaneRadius + (float)Math.Cos(radians) * PolarPlaneRadius);
            BottomPad = Math.Max(BottomPad, bottom);
        }

        CenterPlane();
    }

    /// <summary>
    /// An axis is centred only when both of its pads are below half the spare space; a 300-wide
    /// plane with radius 100 sets both side pads to 50.
    /// </summary>
    private void CenterPlane()
    {
        float horizontal = (PlaneBounds.Width - PolarPlaneRadius * 2f) / 2f;
        float vertical = (PlaneBounds.Height - PolarPlaneRadius * 2f) / 2f;

        if (LeftPad < horizontal && RightPad < horizontal)
        {
            LeftPad = horizontal;
            RightPad = horizontal;
        }

        if (TopPad < vertical && BottomPad < vertical)
        {
            TopPad = vertical;
            BottomPad = vertical;
        }
    }
}
