/*
 * Places chart values on a polar plane, where the angular axis value sets an angle from the axis
 * minimum and the radial axis value sets a distance from the frame's center. GetAxialCoordinates
 * does every value-to-point mapping, and the spokes, labels and grid rings all go through it.
 * LayoutBounds widens FrameX, FrameY, FrameRight and FrameBottom so the angular labels fit, and
 * AdjustFrame then evens out the margins. Radius comes from the current frame size, so later
 * coordinates depend on the bounds set here.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : ChartPlane
{
    internal PolarChartPlane(ChartAxis argFirstAxis, ChartAxis argSecondAxis, ChartContext argChart, RectangleF argFrame, bool argIsClockwise)
        : base(argFirstAxis, argSecondAxis, argChart, argFrame)
    {
        SetDirection(argIsClockwise);
    }

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Polar;
    }

    internal float Radius
    {
        get
        {
            // Half of the smaller frame side, so the circle always fits. For example, a 300 by 200
            // frame gives 100.
            return FrameWidth > FrameHeight ? FrameHeight / 2f : FrameWidth / 2f;
        }
    }

    private float RadialInterval
    {
        // Splits the radius into equal steps between radial categories. For example, 5 categories
        // give Radius / 4.
        get { return Radius / (radialAxis.GetCategories().Length - 1); }
    }
    private int RadialMajorTickInterval
    {
        get { return TickHelper.GetMajorInterval(RadialInterval, radialAxis.GetFont(), chart); }
    }
    private float AngularInterval
    {
        // GetAxialCoordinates uses this as the distance per radial unit. For example, Radius 100
        // and a count of 4 give 25 per unit.
        get { return Radius / radialAxis.GetCount(); }
    }
    private float RotatedCoordinateAngle
    {
        get
        {
            // Degrees per angular unit. For example, 8 angular values give 45 degrees each.
            return 360.0f / angularAxis.GetCount();
        }
    }
    public override PointF TransformPoint(float argX, float argY)
    {
        // When keepsAxisOrder is false, the arguments are swapped so that argY becomes the angular
        // value.
        if (keepsAxisOrder)
        {
            return GetAxialCoordinates(argX, argY);
        }
        return GetAxialCoordinates(argY, argX);
    }
    private PointF GetAxialCoordinates(float argX, float argY)
    {
        // Both values are measured from their axis minimums, so the minimum angular value sits at
        // the start angle.
        argX = argX - angularAxis.GetMinimum();
        argY = argY - radialAxis.GetMinimum();
        // A zero radial offset maps straight to the center, which avoids building a zero-size
        // rectangle.
        if (MathHelper.IsZero(argY))
        {
            return Center();
        }
        else
        {
            // Worked example: angular offset 2 at 45 degrees gives 90, and radial offset 3 at 25
            // per unit gives 75. The point lies on a circle of radius 75 around the center, swept
            // 90 degrees from a start of -90.
            float angle = argX * RotatedCoordinateAngle;
            float radius = argY * AngularInterval;
            PointF p = Center();
            RectangleF rect = new RectangleF(p.X - radius, p.Y - radius, radius * 2f, radius * 2f);
            ArcPoint arcPoint = new ArcPoint(rect, -90d, angle);
            return arcPoint.GetPoint();
        }
    }
    public override PointF Center()
    {
        return new PointF(FrameX + FrameWidth / 2f, FrameY + FrameHeight / 2f);
    }
    protected override void RenderSeries()
    {
        PointF center = Center();
        ICategory[] cats = angularAxis.GetCategories();
        foreach (ICategory cat in cats)
        {
            // Each spoke runs from the center out to the radial maximum at the category's angle,
            // and its angular label is drawn next to it.
            PointF position = GetAxialCoordinates(cat.GetValue(), radialAxis.GetMaximum());
            DrawRadial(center, position, radialAxis.GetFormat());
            DrawRadialTickCategoryLabel(cat, false);
        }
    }

    protected override void RenderCategories()
    {
        for (int i = 0; i < radialAxis.GetCategories().Length; i++)
        {
            // Only every RadialMajorTickInterval-th radial category gets a label, and that
            // interval depends on the axis font.
            if (i % RadialMajorTickInterval == 0)
            {
                DrawRadialTickCategoryLabel(radialAxis.GetCategories()[i], true);
            }
        }
    }

    protected override void RenderLabel(ICategory cat, bool isRadial)
    {
        ChartAxis axis = isRadial ? radialAxis : angularAxis;
        // Radial labels sit along the spoke at the angular maximum, while angular labels sit on
        // the outer ring.
        float x = isRadial ? angularAxis.GetMaximum() : cat.GetValue();
        float y = isRadial ? cat.GetValue() : radialAxis.GetMaximum();
        PointF point = GetAxialCoordinates(x, y);
        PointF position = point;
        AxisLabel label = cat.CreateLabel(chart.GetGraphics(), axis.GetFont(), axis.GetFormat(), chart);
        if (isRadial)
        {
            // The label's right edge sits labelIndent left of the point, and the label is centered
            // vertically.
            position = new PointF(point.X - (label.GetBounds().Width + labelIndent), point.Y - label.GetBounds().Height / 2f);
        }
        else
        {
            float angle = (cat.GetValue() - angularAxis.GetMinimum()) * RotatedCoordinateAngle;
            // Labels are placed by angle: at 0 degrees above and centered, on the right side to
            // the right, at 180 below, and on the left side to the left. Any other angle keeps the
            // raw point.
            if (angle == 0f)
            {
                position = new PointF(point.X - label.GetBounds().Width / 2f, point.Y - (label.GetBounds().Height + labelSpacing));
            }
            else if (angle > 0f && angle < 180f)
            {
                position = new PointF(point.X + labelSpacing, point.Y - label.GetBounds().Height / 2f);
            }
            else if (angle == 180f)
            {
                position = new PointF(point.X - label.GetBounds().Width / 2f, point.Y + labelSpacing);
            }
            else if (angle > 180f && angle < 360f)
            {
                position = new PointF(point.X - label.GetBounds().Width - labelSpacing, point.Y - label.GetBounds().Height / 2f);
            }
        }
        // The label shape is moved to its position before it joins the chart's shape list.
        label.GetShape().GetTransform().Translate(position.X, position.Y);
        chart.GetShapes().Add((ChartShape)label.GetShape());
    }

    protected override void PrepareLayout()
    {
    }

    protected override void RenderPlane()
    {
        // Minor grid rings are drawn before the major ones, so the major lines come later.
        if (radialAxis.GetMinorGridLines() != null)
        {
            DrawCatAxisInternal(false);
        }
        if (radialAxis.GetMajorGridLines() != null)
        {
            DrawCatAxisInternal(true);
        }
    }
    private void DrawCatAxisInternal(bool isMajorUnit)
    {
        ICategory[] cats = isMajorUnit ? radialAxis.GetCategories() : radialAxis.GetMinorCategories();
        ChartLineFormat lineStyle = isMajorUnit ? radialAxis.GetMajorGridLines() : radialAxis.GetMinorGridLines();
        foreach (ICategory cat in cats)
        {
            // Each radial category becomes one ring, with one vertex per angular category, all at
            // that category's distance.
            PointF[] screenPointFs = new PointF[angularAxis.GetCategories().Length];
            for (int i = 0; i < angularAxis.GetCategories().Length; i++)
            {
                ICategory nextCat = angularAxis.GetCategories()[i];
                PointF nextScreenPointF = GetAxialCoordinates(nextCat.GetValue(), cat.GetValue());
                screenPointFs[i] = nextScreenPointF;
            }
            DrawCirclularGraphics(screenPointFs, lineStyle, isMajorUnit);
        }
    }

    protected override void LayoutBounds()
    {
        // The frame starts below the title plus labelSpacing.
        float top = titleHeight + labelSpacing;
        FrameY = top;
        ICategory[] cats = angularAxis.GetCategories();
        for (int i = 0; i < cats.Length; i++)
        {
            ICategory cat = cats[i];
            float angle = (cat.GetValue() - angularAxis.GetMinimum()) * RotatedCoordinateAngle;
            double radian = MathHelper.ToRadians(angle);
            AxisLabel label = cat.CreateLabel(chart.GetGraphics(), angularAxis.GetFont(), angularAxis.GetFormat(), chart);
            RectangleF bounds = label.GetBounds();
            float labelWidth = bounds.Width + labelSpacing;
            if (angle == 0f || angle == 180f)
            {
                // Labels at 0 or 180 degrees are centered on the point, so each side needs half
                // the label width beyond the radius.
                FrameX = Math.Max(FrameX, labelWidth / 2f - Radius);
                FrameRight = Math.Max(FrameRight, labelWidth / 2f - Radius);
            }
            // Gives the label width left over after the gap between the circle's edge and the
            // point's horizontal position. For example, at Radius 100 and 30 degrees the gap is
            // 50, and at 90 degrees the gap is 0, so the whole width overflows.
            float overflow = labelWidth - (Radius - (float)Math.Abs(Math.Sin(radian)) * Radius);
            if (angle > 0f && angle < 180f)
            {
                FrameRight = Math.Max(FrameRight, overflow);
            }
            else if (angle > 180f && angle < 360f)
            {
                FrameX = Math.Max(FrameX, overflow);
            }
            // Uses cosine to follow the point's vertical position. At 180 degrees cos is -1, which
            // makes bottom equal top.
            float bottom = top - (Radius + (float)Math.Cos(radian) * Radius);
            FrameBottom = Math.Max(FrameBottom, bottom);
        }
        AdjustFrame();
    }

    private void AdjustFrame()
    {
        RectangleF rect = frameRectFInPoints;
        float width = (rect.Width - Radius * 2f) / 2f;
        RectangleF rect2 = frameRectFInPoints;
        float height = (rect2.Height - Radius * 2f) / 2f;
        // The side margins are set to half the spare width only when both are smaller than it,
        // which centers the circle. The vertical margins follow the same rule.
        if (FrameX < width && FrameRight < width)
        {
            FrameX = width;
            FrameRight = width;
        }
        if (FrameY < height && FrameBottom < height)
        {
            FrameY = height;
            FrameBottom = height;
        }
    }
}
