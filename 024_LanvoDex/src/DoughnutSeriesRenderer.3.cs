/*
 * Draws the slices of a pie or doughnut chart from the first data set of the plot area. DrawChart
 * shrinks the radius to leave room for exploded slices and builds an outer circle plus, for the
 * doughnut type only, an inner hole circle. It then turns the values into sweep angles. For each
 * point in order it shifts both circles by that point's explosion, builds and styles the slice
 * path, adds it to the context and registers a ChartSlice, advancing the start angle by the sweep.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class DoughnutSeriesRenderer : ChartSeriesBase
{
    /// <summary>
    /// This is the object passed to the base constructor. It is later cast to ChartContainer and,
    /// for doughnuts, to DoughnutOptions.
    /// </summary>
    private ChartSeriesModel _chart;

    public DoughnutSeriesRenderer(ChartContainer chart) : base(chart)
    {
        this._chart = (ChartSeriesModel)chart;
    }

    /// <summary>
    /// Read anew on each access; only the first plot-area entry is drawn.
    /// </summary>
    private ChartDataSet DataSet { get { return (ChartDataSet)_chart.PlotArea[0]; } }
    private bool IsDoughnut { get { return _chart.ChartType == DmlChartType.DoughnutChart; } }

    internal override void DrawChart(RenderContext serie, ChartContext context)
    {
        ChartPoint current = (ChartPoint)serie;
        PointF center = current.Center;
        float r1 = GetRadius(current);
        RectangleF orbit1 = GetOuterBounds(center, r1);
        RectangleF orbit2 = GetInnerBounds(center, r1);
        float[] values = GetValues(DataSet);
        float total = GetDegreesPerUnit(values);
        // GetExplosionOffset adds these 90 degrees back, so its direction math uses angles where 0
        // gives an offset of (0, -spacing).
        float fromAngle = _chart.FirstSliceAngle - 90;

        for (int i = 0; i < values.Length; i++)
        {
            // With values 1, 2 and 3 the factor is 60, giving sweeps of 60, 120 and 180 degrees
            // that fill the circle.
            float sweep = values[i] * total;
            SliceInfo point = DataSet.Series.GetItem(i);
            // Each point's own explosion is used here, while GetRadius shrinks the radius by the
            // data set's default explosion only.
            LabelPosition offset = GetExplosionOffset(fromAngle, sweep, r1, point.Explosion, current);
            RectangleF orbitNE = offset.Apply(orbit1);
            RectangleF orbitSW = offset.Apply(orbit2);
            GradientColor path = CreateSlicePath(orbitNE, orbitSW, fromAngle, sweep);
            LabelStyler.Apply(path, point.Format, (ChartStyle)context.Theme.Style, i);
            context.Items.Add(path);
            ChartSlice shape = ChartSlice.Create(i, DataSet, (ChartContainer)_chart, context, orbitNE, orbitSW, fromAngle, sweep);
            AddSlice(shape);
            fromAngle += sweep;
        }
    }

    protected override void AddCategoryLabels(CategoryContext categories, ChartContext context)
    {
        // Labels are paired with series items by index, so the series needs an item for every
        // category name.
        string[] labels = GetCategoryNames((ChartContainer)_chart, DataSet);

        for (int i = 0; i < labels.Length; i++)
        {
            string label = labels[i];
            ChartLabel point = LabelFactory.Create(i, DataSet.Series.GetItem(i), categories.IndexColor, context);
            categories.PointReference(point, label);
        }
    }

    private RectangleF GetOuterBounds(PointF middle, float ratio)
    {
        return new RectangleF(middle.X - ratio, middle.Y - ratio, ratio * 2, ratio * 2);
    }

    private RectangleF GetInnerBounds(PointF middle, float ratio)
    {
        if (IsDoughnut)
        {
            DoughnutOptions greet = (DoughnutOptions)_chart;
            // Hole size is a percentage of the outer radius: a radius of 80 with a hole of 50
            // gives an inner radius of 40, an 80 by 80 square around the middle.
            float usefulRatio = ratio * greet.HoleSize / 100f;
            return new RectangleF(middle.X - usefulRatio, middle.Y - usefulRatio, usefulRatio * 2, usefulRatio * 2);
        }
        else
            return RectangleF.Empty;
    }

    private float GetRadius(ChartPoint serie)
    {
        // A radius of 100 with a default explosion of 25 becomes 80, so a slice pushed out by 25%
        // of 80 (20) still reaches 100.
        if (DataSet.DefaultPoint.Explosion >= 0)
            return serie.Radius / (1f + (DataSet.DefaultPoint.Explosion / 100f));
        else
            return serie.Radius;
    }

    private static LabelPosition GetExplosionOffset(float startAngle, float sweepAngle, float ratio, int widthPercent, ChartPoint chart)
    {
        // With zero or negative explosion, a fresh offset is returned without any Translate call.
        if (widthPercent <= 0)
            return new LabelPosition();

        float anchor = startAngle + 90;
        double anchorRadian = AngleUtil.ToRadians(anchor + sweepAngle / 2);
        // Spacing is the explosion share of the radius: 25% of 80 is 20. At an anchored mid-angle
        // of 90, a is 20 and b is 0, a move along x only.
        float spacing = ratio * ((float)widthPercent / 100f);
        float a = (float)(spacing * System.Math.Sin(anchorRadian));
        float b = (float)(-spacing * System.Math.Cos(anchorRadian));
        SizeF size = GetQuadrantExtent(anchor, sweepAngle, ratio);
        RectangleF orbit = chart.Bounds;

        // If extent plus shift passes half the bounds, the shift is cut to the room left. The
        // other component is recomputed from the same mid-angle so the move stays along the
        // slice's bisector.
        if (size.Width + Math.Abs(a) > orbit.Width / 2)
        {
            a = (orbit.Width / 2 - size.Width) * (a < 0 ? -1 : 1);
            b = -a / (float)Math.Tan(anchorRadian);
        }
        if (size.Height + Math.Abs(b) > orbit.Height / 2)
        {
            b = (orbit.Height / 2 - size.Height) * (b < 0 ? -1 : 1);
            a = -b * (float)Math.Tan(anchorRadian);
        }
        LabelPosition offset = new LabelPosition();
        offset.Translate(a, b);
        return offset;
    }

    /// <summary>
    /// Measures how far a slice reaches in x and y, looking only at the quadrant that holds its
    /// mid-angle. Start 30 and sweep 120 put the middle at 90, so the end is clipped to 90. That
    /// gives a width of the full radius and a height of about 0.87 radius.
    /// </summary>
    private static SizeF GetQuadrantExtent(float startAngle, float sweepAngle, float radius)
    {
        float end = startAngle + sweepAngle;
        float middle = startAngle + sweepAngle / 2;
        float turns = (float)Math.Floor(middle / 360f) * 360f;
        startAngle -= turns;
        end -= turns;
        middle -= turns;
        if (middle >= 0 && middle <= 90)
        {
            if (startAngle < 0) startAngle = 0;
            if (end > 90) end = 90;
        }
        else if (middle > 90 && middle <= 180)
        {
            if (startAngle < 90) startAngle = 90;
            if (end > 180) end = 180;
        }
        else if (middle > 180 && middle <= 270)
        {
            if (startAngle < 180) startAngle = 180;
            if (end > 270) end = 270;
        }
        else if (middle > 270 && middle <= 360)
        {
            if (startAngle < 270) startAngle = 270;
            if (end > 360) end = 360;
        }

        double rad_start = AngleUtil.ToRadians(startAngle);
        double rad_end = AngleUtil.ToRadians(end);
        float a = MaxAbs(radius * (float)Math.Sin(rad_start), radius * (float)Math.Sin(rad_end));
        float b = MaxAbs(radius * (float)Math.Cos(rad_start), radius * (float)Math.Cos(rad_end));
        return new SizeF(a, b);
    }

    private static float MaxAbs(float a, float b)
    {
        return Math.Max(Math.Abs(a), Math.Abs(b));
    }

    /// <summary>
    /// With a hole, the inner arc runs backwards from the end angle, so the outline becomes outer
    /// arc, line, inner arc, line: a ring segment. Without one, lines pass through the centre to
    /// make a wedge.
    /// </summary>
    private static GradientColor CreateSlicePath(RectangleF outer, RectangleF inner, float fromAngle, float sweepAngle)
    {
        GradientColor group = new GradientColor();
        PathBuilder path = new PathBuilder();
        ArcSegment arc1 = new ArcSegment(outer, fromAngle, sweepAngle);
        path.AddArc(arc1);
        if (!inner.IsEmpty)
        {
            ArcSegment arc2 = new ArcSegment(inner, (fromAngle + sweepAngle), -sweepAngle);
            path.AddLine(arc1.EndPoint, arc2.StartPoint);
            path.AddArc(arc2);
            path.AddLine(arc2.EndPoint, arc1.StartPoint);
        }
        else
        {
            path.AddLines(new PointF[3] { arc1.EndPoint, arc1.CenterPoint, arc1.StartPoint });
        }
        path.Close(true);
        group.Add(path);
        return group;
    }

    private static float[] GetValues(ChartDataSet serie)
    {
        float[] vector = new float[serie.PointCount];

        for (int i = 0; i < serie.PointCount; i++)
        {
            // Values keep point order, so index i matches Series.GetItem(i) in DrawChart.
            vector[i] = (float)((NumericValue)serie.Values.GetAt(i)).Value;
        }

        return vector;
    }

    private static float GetDegreesPerUnit(float[] values)
    {
        float sum = 0;

        for (int i = 0; i < values.Length; i++)
        {
            sum += values[i];
        }

        // Returns degrees per data unit; a sum of zero gives zero, so every sweep is empty.
        return (sum == 0f) ? 0f : 360 / sum;
    }
}
