/*
 * Maps chart values onto a circle centred in the plot: the category axis gives the angle, the
 * value axis the radius, and the swap flag decides which GetPoint argument is which. Every drawing
 * step goes through GetPolarPoint, which uses the radius and a centre read from leftMargin and
 * topMargin. Points therefore land as intended only once CalculateMargins has set those margins.
 * Grid rings are polygons through the category angles, value labels run along one spoke, and
 * category labels are placed by angle.
 */
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : ChartPlane
{
    internal PolarChartPlane(ChartAxis firstAxis, ChartAxis secondAxis, ChartRenderContext context, RectangleF bounds, bool swapped) : base(firstAxis, secondAxis, context, bounds)
    {
        SetSwapped(swapped);
    }

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// 半径的计算就是宽和高的中的短的那一半
    /// </summary>
    internal float GetRadius()
    {
        // Example: a 300 by 200 plot gives radius 100.
        if (GetPlotWidth() <= GetPlotHeight())
        {
            return GetPlotWidth() / 2;
        }

        return GetPlotHeight() / 2;
    }

    private float GetTickSpacing()
    {
        // Gap between adjacent major rings; for example, radius 100 with 6 major ticks gives 20.
        return GetRadius() / (valueAxis.GetMajorTicks().Length - 1);
    }

    private int GetLabelInterval()
    {
        return LabelIntervalCalculator.Compute(GetTickSpacing(), valueAxis.GetNumberFormat(), renderContext);
    }

    private float GetRadiusPerUnit()
    {
        return GetRadius() / valueAxis.GetMajorUnitCount();
    }

    private float GetAnglePerUnit()
    {
        // Example: 6 category units give 60 degrees per unit, spreading the categories over the
        // full circle.
        return 360f / categoryAxis.GetMajorUnitCount();
    }

    public override PointF GetPoint(float first, float second)
    {
        float angleValue;
        float radiusValue;
        if (isSwapped)
        {
            angleValue = first;
            radiusValue = second;
        }
        else
        {
            angleValue = second;
            radiusValue = first;
        }
        return GetPolarPoint(angleValue, radiusValue);
    }

    private PointF GetPolarPoint(float angleValue, float radiusValue)
    {
        angleValue -= categoryAxis.GetMinimum();
        radiusValue -= valueAxis.GetMinimum();
        // A zero radius, after the axis minimum is removed, maps straight to the centre without
        // building a zero-sized arc.
        if (MathUtil.IsZero(radiusValue))
        {
            return GetCenter();
        }

        // Example: with both minima 0, 60 degrees and 20 pixels per unit, angle 1.5 and radius 2
        // give 90 degrees and 40 pixels. The arc starts at -90, the top, and goes clockwise, so
        // the point lies 40 pixels right of the centre.
        float angle = angleValue * GetAnglePerUnit();
        float num = radiusValue * GetRadiusPerUnit();
        var smartPointF = GetCenter();
        var data = new RectangleF(smartPointF.X - num, smartPointF.Y - num, num * 2, num * 2);

        var Arc = new ArcSegment(data, -90, angle);
        return Arc.GetEndPoint();
    }

    public override PointF GetCenter()
    {
        return new PointF(leftMargin + GetPlotWidth() / 2, topMargin + GetPlotHeight() / 2);
    }

    protected override void DrawCategoryLines()
    {
        var smartPointF = GetCenter();
        AxisTick[] array = categoryAxis.GetMajorTicks();
        foreach (var gridview in array)
        {
            PointF pt = GetPolarPoint(gridview.GetValue(), valueAxis.GetMaximum());
            DrawLine(smartPointF, pt, valueAxis.GetLineFormat());
            DrawTickLabel(gridview, false);
        }
    }

    protected override void DrawValueLabels()
    {
        int num = 0;
        while (num < valueAxis.GetMajorTicks().Length)
        {
            // Labels every interval-th tick starting at index 0, so interval 2 labels ticks 0, 2
            // and 4; the interval is recomputed on each pass.
            if (num % GetLabelInterval() == 0)
            {
                DrawTickLabel(valueAxis.GetMajorTicks()[num], true);
            }
            ++num;
        }
    }

    protected override void PlaceTickLabel(AxisTick tick, bool isValueAxis)
    {
        float angleValue;
        float radiusValue;
        ChartAxis axis;
        if (isValueAxis)
        {
            axis = valueAxis;
            // Value labels lie along the spoke at the category maximum, each at its own tick
            // radius.
            angleValue = categoryAxis.GetMaximum();
            radiusValue = tick.GetValue();
        }
        else
        {
            axis = categoryAxis;
            angleValue = tick.GetValue();
            radiusValue = valueAxis.GetMaximum();
        }
        PointF anchor = GetPolarPoint(angleValue, radiusValue);
        PointF p = anchor;
        TickLabel richnode = tick.CreateLabel(renderContext.GetTextContext(), axis.GetNumberFormat(), axis.GetLineFormat(), renderContext);
        if (isValueAxis)
        {
            p = new PointF(anchor.X - (richnode.GetBounds().Width + tickLabelOffset),
                anchor.Y - richnode.GetBounds().Height / 2);
        }
        else
        {
            float num = (tick.GetValue() - categoryAxis.GetMinimum()) * GetAnglePerUnit();
            // Angles are compared exactly. At 0 the label goes above the point and at 180 below
            // it; in the right half it goes to the right and in the left half to the left. An
            // angle outside 0 to 360 matches no branch, so the label's corner stays at the anchor.
            if (num == 0)
            {
                p = new PointF(anchor.X - richnode.GetBounds().Width / 2,
                    anchor.Y - (richnode.GetBounds().Height + labelSpacing));
            }
            else if (num > 0 && num < 180)
            {
                p = new PointF(anchor.X + labelSpacing,
                    anchor.Y - richnode.GetBounds().Height / 2);
            }
            else if (num == 180)
            {
                p = new PointF(anchor.X - richnode.GetBounds().Width / 2,
                    anchor.Y + labelSpacing);
            }
            else if (num > 180 && num < 360)
            {
                p = new PointF(anchor.X - richnode.GetBounds().Width - labelSpacing,
                    anchor.Y - richnode.GetBounds().Height / 2);
            }
        }

        richnode.GetElement().GetTransform().Translate(p.X, p.Y);
        renderContext.GetCanvas().Add(richnode.GetElement());
    }
    protected override void DrawTickMarks()
    {
        return;
    }
    protected override void DrawGridLines()
    {
        if (valueAxis.GetMinorGridLines() != null)
        {
            // Minor rings are drawn before major ones, so major rings end up on top.
            DrawGridRings(false);
        }
        if (valueAxis.GetMajorGridLines() != null)
        {
            DrawGridRings(true);
        }
    }
    private void DrawGridRings(bool majorGridLines)
    {
        var series = majorGridLines ? valueAxis.GetMajorTicks() : valueAxis.GetMinorTicks();
        var w = majorGridLines ? valueAxis.GetMajorGridLines() : valueAxis.GetMinorGridLines();
        foreach (var tick in series)
        {
            // Joins the category tick angles at this tick's radius, giving one vertex per category
            // tick rather than a true circle.
            var array = new PointF[categoryAxis.GetMajorTicks().Length];
            for (int i = 0; i < categoryAxis.GetMajorTicks().Length; i++)
            {
                PointF p4 = GetPolarPoint(categoryAxis.GetMajorTicks()[i].GetValue(), tick.GetValue());
                array[i] = p4;
            }
            DrawGridPolygon(array, w, majorGridLines);
        }
    }
    protected override void CalculateMargins()
    {
        // The top margin is reset here, while left, right and bottom only rise through Math.Max
        // from the values they already hold.
        float top = outerPadding + labelSpacing;
        topMargin = top;
        AxisTick[] guq = categoryAxis.GetMajorTicks();
        foreach (var tick in guq)
        {
            float num = (tick.GetValue() - categoryAxis.GetMinimum()) * GetAnglePerUnit();
            double num2 = MathUtil.ToRadians(num);
            TickLabel richnode = tick.CreateLabel(renderContext.GetTextContext(), categoryAxis.GetNumberFormat(), categoryAxis.GetLineFormat(), renderContext);
            float num3 = richnode.GetBounds().Width + labelSpacing;
            if (num == 0 || num == 180)
            {
                // At 0 or 180 degrees the label is centred on its point, so half its width can
                // stick out past the circle's sides.
                leftMargin = System.Math.Max(leftMargin, num3 / 2 - GetRadius());
                rightMargin = System.Math.Max(rightMargin, num3 / 2 - GetRadius());
            }
            else
            {
                // Label need minus the horizontal room between the point and the circle's edge.
                // With radius 100 at 30 degrees, sin 0.5 leaves 50 of room, so a label needing 80
                // adds 30.
                float num4 = num3 - (GetRadius() - (float)System.Math.Abs(System.Math.Sin(num2)) * GetRadius());
                if (num > 0 && num < 180)
                {
                    rightMargin = System.Math.Max(rightMargin, num4);
                }
                else if (num > 180 && num < 360)
                {
                    leftMargin = System.Math.Max(leftMargin, num4);
                }
            }
            // At 180 degrees the cosine is -1 and this equals top, reserving as much space below
            // as above. At 0 degrees with radius 100 it is top minus 200 and adds nothing.
            float num6 = top - (GetRadius() + (float)System.Math.Cos(num2) * GetRadius());
            bottomMargin = System.Math.Max(bottomMargin, num6);
        }
        EnsureMinimumMargins();
    }
    private void EnsureMinimumMargins()
    {
        // Spare space per side, for example width 400 with radius 100 gives 100. Both margins of a
        // pair are raised to it only when both fall short, which centres the circle.
        var width = (plotBounds.Width - GetRadius() * 2) / 2;
        var height = (plotBounds.Height - GetRadius() * 2) / 2;
        if (leftMargin < width)
        {
            if (rightMargin < width)
            {
                leftMargin = width;
                rightMargin = width;
            }
        }
        if (bottomMargin < height)
        {
            if (topMargin < height)
            {
                topMargin = height;
                bottomMargin = height;
            }
        }
    }
}
