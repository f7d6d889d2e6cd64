/*
 * Draws a pie or doughnut chart from its first series only. DrawSeries turns each value into a
 * sweep angle in proportion to its share of the total. For each slice it shifts exploded slices
 * outward, builds a closed sector path, fills it and records a label layout, then moves the start
 * angle on. The path is a wedge, or a ring segment when the chart type is doughnut. The radius is
 * shrunk first so exploded slices still fit, and DrawLabels adds one legend entry per category
 * name.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using System;
using System.Drawing;

internal partial class DoughnutChartRenderer : ChartRendererBase
{
    public DoughnutChartRenderer(ChartModel chart) : base(chart)
    {
        this.pieChart = (PieChartModel) chart;
    }

    private ChartSeries FirstSeries()
    {
        return (ChartSeries) this.pieChart.SeriesList()[0];
    }

    private bool IsDoughnut()
    {
        return (this.pieChart.ChartType() == DmlChartType.DoughnutChart);
    }

    internal override void DrawSeries(ChartCanvas canvas, RenderContext2 context)
    {
        DataPoint plotArea = (DataPoint) canvas;
        PointF center = plotArea.Center();
        float radius = this.GetRadius(plotArea);
        RectangleF boundingBox = this.GetBoundingRectangle(center, radius);
        RectangleF holeBox = this.GetHoleRectangle(center, radius);
        float[] values = GetValues(this.FirstSeries());
        float sectorWidth = GetAngleMultiplier(values);
        // GetExplosionOffset adds this 90 back, because its sin/cos math measures angles from the
        // top.
        float startAngle = this.pieChart.FirstSliceAngle() - 90;
        for (int i = 0; i < values.Length; i++)
        {
            float sectorSweepInnerInDegrees = values[i] * sectorWidth;
            // Slices are indexed with the value index, so the series needs a slice entry for every
            // point.
            ChartSlice slice = this.FirstSeries().Slices()[i];
            // The outer box and the hole move by the same translation, so a doughnut segment keeps
            // its ring shape.
            TransformMatrix point = GetExplosionOffset(startAngle, sectorSweepInnerInDegrees, radius, slice.Explosion(), plotArea);
            RectangleF sliceBox = point.TransformRectangle(boundingBox);
            RectangleF sliceHole = point.TransformRectangle(holeBox);
            GraphicsPath2 path = CreateSectorPath(sliceBox, sliceHole, startAngle, sectorSweepInnerInDegrees);
            AxisMath.ApplyFill(path, slice.Format(), (ChartSeriesBase) context.StyleProvider().Style(), i);
            context.Canvas().Add((IDrawable) path);
            DataLabelLayout sliceInfo = DataLabelLayout.CreateFromBounds(i, this.FirstSeries(), (ChartModel) this.pieChart, context, sliceBox, sliceHole, startAngle, sectorSweepInnerInDegrees);
            this.AddLabelLayout(sliceInfo);
            startAngle += sectorSweepInnerInDegrees;
        }
    }

    protected override void DrawLabels(ChartLabelHost labelHost, RenderContext2 context)
    {
        string[] names = ChartRendererBase.GetCategoryNames((ChartModel) this.pieChart, this.FirstSeries());
        for (int i = 0; i < names.Length; i++)
        {
            DrawingElement item = LabelFactory.CreateLegendEntry(i, this.FirstSeries().Slices()[i], labelHost.LegendFormat(), context);
            labelHost.AddEntry((IDrawable) item, names[i]);
        }
    }

    private RectangleF GetBoundingRectangle(PointF center, float radius)
    {
        return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
    }

    private RectangleF GetHoleRectangle(PointF center, float radius)
    {
        // Hole size is a percentage of the outer radius: radius 80 with hole size 50 gives a hole
        // radius of 40. Non-doughnut charts get Empty, which makes CreateSectorPath draw a wedge
        // to the center.
        if (this.IsDoughnut())
        {
            DoughnutChartModel doughnut = (DoughnutChartModel) this.pieChart;
            float holeRadius = (radius * doughnut.GetHoleSize()) / 100f;
            return new RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2f, holeRadius * 2f);
        }
        return RectangleF.Empty;
    }

    private float GetRadius(DataPoint plotArea)
    {
        float radius = plotArea.Radius();
        // Dividing by 1 + explosion/100 leaves room for the default explosion. Plot radius 100
        // with explosion 25 gives 80, and an 80 radius slice pushed out by 20 reaches 100 again.
        if (this.FirstSeries().DefaultSlice().Explosion() >= 0)
        {
            radius /= 1f + (((float) this.FirstSeries().DefaultSlice().Explosion()) / 100f);
        }
        return radius;
    }

    private static TransformMatrix GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, DataPoint plotArea)
    {
        float angle;
        double middleRadians;
        float distance;
        TransformMatrix offset;
        // No explosion, or a negative one, means no shift, returned as a new matrix with no
        // translation.
        if (explosion <= 0)
        {
            return new TransformMatrix();
        }
        angle = startAngle + 90f;
        middleRadians = MathHelper.DegreeToRadian(angle + (sweepAngle / 2f));
        distance = radius * (((float) explosion) / 100f);
        // The shift runs along the slice's middle direction, measured from the top: x uses sin and
        // y uses negative cos. With distance 20, a middle angle of 90 gives (20, 0) and a middle
        // angle of 0 gives (0, -20).
        float offsetX = distance * ((float) Math.Sin(middleRadians));
        float offsetY = -distance * ((float) Math.Cos(middleRadians));
        SizeF sectorSize = GetSectorSize(angle, sweepAngle, radius);
        RectangleF bounds = plotArea.Bounds();
        // If the slice would reach past half the plot width, the x offset is cut to the space
        // left, keeping its sign. Y is then recomputed from the tangent so the shift stays on the
        // same direction line. The height check below does the same for y.
        if ((sectorSize.Width + Math.Abs(offsetX)) > (bounds.Width / 2f))
        {
            offsetX = ((bounds.Width / 2f) - sectorSize.Width) * ((offsetX < 0f) ? -1 : 1);
            offsetY = -offsetX / ((float) Math.Tan(middleRadians));
        }
        if ((sectorSize.Height + Math.Abs(offsetY)) > (bounds.Height / 2f))
        {
            offsetY = ((bounds.Height / 2f) - sectorSize.Height) * ((offsetY < 0f) ? -1 : 1);
            offsetX = -offsetY * ((float) Math.Tan(middleRadians));
        }
        offset = new TransformMatrix();
        offset.Translate(offsetX, offsetY);
        return offset;
    }

    /// <summary>
    /// Returns how far the part of the slice inside the quadrant of its middle angle reaches,
    /// horizontally and vertically, from the center. Angles are first reduced by whole turns of the
    /// middle angle and then clipped to that quadrant. Example: start 0 with sweep 120 gives middle
    /// 60, so end is clipped to 90; width is max(r·sin0, r·sin90) = r and height is max(r·cos0,
    /// r·cos90) = r.
    /// </summary>
    private static SizeF GetSectorSize(float startAngle, float sweepAngle, float radius)
    {
        float endAngle = startAngle + sweepAngle;
        float middleAngle = startAngle + (sweepAngle / 2f);
        float turns = (float)Math.Floor(middleAngle / 360f) * 360f;
        startAngle -= turns;
        endAngle -= turns;
        middleAngle -= turns;
        if ((middleAngle >= 0f) && (middleAngle <= 90f))
        {
            startAngle = (startAngle < 0f) ? 0f : startAngle;
            endAngle = (endAngle > 90f) ? 90f : endAngle;
        }
        else if ((middleAngle > 90f) && (middleAngle <= 180f))
        {
            startAngle = (startAngle < 90f) ? 90f : startAngle;
            endAngle = (endAngle > 180f) ? 180f : endAngle;
        }
        else if ((middleAngle > 180f) && (middleAngle <= 270f))
        {
            startAngle = (startAngle < 180f) ? 180f : startAngle;
            endAngle = (endAngle > 270f) ? 270f : endAngle;
        }
        else if ((middleAngle > 270f) && (middleAngle <= 360f))
        {
            startAngle = (startAngle < 270f) ? 270f : startAngle;
            endAngle = (endAngle > 360f) ? 360f : endAngle;
        }
        double startRadians = MathHelper.DegreeToRadian(startAngle);
        double endRadians = MathHelper.DegreeToRadian(endAngle);
        float width = MaxAbs(radius * ((float) Math.Sin(startRadians)), radius * ((float) Math.Sin(endRadians)));
        float height = MaxAbs(radius * ((float) Math.Cos(startRadians)), radius * ((float) Math.Cos(endRadians)));
        return new SizeF(width, height);
    }

    private static float MaxAbs(float first, float second)
    {
        return Math.Max(Math.Abs(first), Math.Abs(second));
    }

    private static GraphicsPath2 CreateSectorPath(RectangleF bounds, RectangleF holeBounds, float startAngle, float sweepAngle)
    {
        GraphicsPath2 path = new GraphicsPath2();
        PathSegment3 segment = new PathSegment3();
        ArcGeometry2 outerArc = new ArcGeometry2(bounds, (double) startAngle, (double) sweepAngle);
        segment.WriteSegments(outerArc);
        // With a hole, the outline runs along the outer arc, across to the inner arc at the end
        // angle, back along the inner arc with a negative sweep, then across to the outer start.
        // Without a hole it goes to the center and back to the start.
        if (!holeBounds.IsEmpty)
        {
            ArcGeometry2 innerArc = new ArcGeometry2(holeBounds, (double) (startAngle + sweepAngle), (double) -sweepAngle);
            segment.AddLine(outerArc.EndPoint(), innerArc.StartPoint());
            segment.WriteSegments(innerArc);
            segment.AddLine(innerArc.EndPoint(), outerArc.StartPoint());
        }
        else
        {
            segment.AddPolyline(new PointF[] { outerArc.EndPoint(), outerArc.Center(), outerArc.StartPoint() });
        }
        segment.IsClosed(true);
        path.Add((IDrawable) segment);
        return path;
    }

    private static float[] GetValues(ChartSeries series)
    {
        float[] values;
        int i;
        values = new float[series.PointCount()];
        for (i = 0; i < series.PointCount(); i++)
        {
            values[i] = (float) ((DataPointValue) series.Values().GetValue(i)).Value();
        }
        return values;
    }

    /// <summary>
    /// Returns degrees per unit of value. Values 1, 2 and 3 total 6, giving 60 degrees per unit and
    /// sweeps of 60, 120 and 180. A zero total returns 0, so every slice gets a zero sweep instead
    /// of a division by zero.
    /// </summary>
    private static float GetAngleMultiplier(float[] values)
    {
        float total = 0f;
        for (int i = 0; i < values.Length; i++)
        {
            total += values[i];
        }
        return (total == 0f) ? 0f : (360f / total);
    }
}
