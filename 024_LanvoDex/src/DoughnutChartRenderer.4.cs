/*
 * Draws the first series of a pie or doughnut chart as one closed slice path per value. Render
 * takes its size from the plot data point and builds an outer square. Only for DoughnutChart does
 * it also build an inner hole rectangle. Each value's share of the total becomes a sweep angle,
 * and slices run on from the model's start angle. A slice with a positive offset percent is
 * shifted outward along its middle angle, clamped to the plot bounds, then filled, added to the
 * context and labelled. ApplyLabels adds one label shape per number format code.
 */
using System;
using System.Linq;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using System.Drawing;

internal class DoughnutChartRenderer : ChartRendererBase
{
    private ChartModel m_model;

    public DoughnutChartRenderer(Chart model)
        : base(model)
    {
        this.m_model = (ChartModel)model;
    }

    private ChartSeries Series
    {
        get
        {
            // Only the first series is drawn; any further series are ignored here.
            return (ChartSeries)this.m_model.ijc()[0];
        }
    }

    private bool IsSupportHole
    {
        get
        {
            // Any other chart type handled here gets no hole, and CalculateOutCircleRect returns
            // an empty rectangle.
            return this.m_model.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;
        }
    }

    internal override void Render(ChartElement element, ChartContext context)
    {
        DataPoint dataPoint = (DataPoint)element;
        PointF center = dataPoint.__naea92132c4cbeb263e6ac2bf();
        float outerRadius = this.CalculateOuterRadius(dataPoint);
        RectangleF outSquareRect = CalculateOutSquareRect(center, outerRadius);
        RectangleF outCircleRect = this.CalculateOutCircleRect(center, outerRadius);

        float[] angleWeights = CalculateAngleWeights(this.Series);
        float singleAngle = CalculateSingleAngle(angleWeights);

        // The model angle is shifted by -90 for the arcs. CalculateLabelOffset adds the 90 back,
        // where angle 0 gives dx = 0 and dy = -distance, i.e. straight up.
        float startAngle = this.m_model.__n6b86b273ff34fce19d6b804e() - 90;
        for (int i = 0; i < angleWeights.Length; i++)
        {
            // Example: values 1, 1, 2 sum to 4, so singleAngle is 90 and the sweeps are 90, 90 and
            // 180 degrees.
            float weight = angleWeights[i] * singleAngle;
            LabelFormat format = this.Series.aork().qqh(i);
            LabelOffset offset = CalculateLabelOffset(startAngle, weight, outerRadius, format.xnv(), dataPoint);

            // The same offset moves both rectangles, so the hole travels with its slice.
            RectangleF globalSqrOutRect = offset.ajqs(outSquareRect);
            RectangleF globalCircleOutRect = offset.ajqs(outCircleRect);
            GradientColorSet path = CreateArc(globalSqrOutRect, globalCircleOutRect, startAngle, weight);
            LabelLayout.ahku(path, format.xoa(), (FillStyle)context.afys().nvw(), i);
            context.afyr().idi((ShapeElement)path);

            DataLabel label = DataLabel.CreateFromBounds(i, this.Series, (Chart)this.m_model, context, globalSqrOutRect, globalCircleOutRect, startAngle, weight);
            this.__n5feceb66ffc86f38d952786c(label);
            // Slices follow one another, each starting where the previous one ended.
            startAngle += weight;
        }
    }

    protected override void ApplyLabels(LabelCollection labels, ChartContext context)
    {
        string[] orNumFmtCodes = ChartRendererBase.__n5feceb66ffc86f38d952786c((Chart)this.m_model, this.Series);
        for (int i = 0; i < orNumFmtCodes.Length; i++)
        {
            ShapeGroup label = LabelFactory.vis(i, this.Series.aork().qqh(i), labels.aopb(), context);
            labels.aopo((ShapeElement)label, orNumFmtCodes[i]);
        }
    }

    private RectangleF CalculateOutSquareRect(PointF center, float radius)
    {
        return new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
    }

    private RectangleF CalculateOutCircleRect(PointF center, float radius)
    {
        if (!IsSupportHole)
        {
            return RectangleF.Empty;
        }

        DoughnutSettings model = (DoughnutSettings)this.m_model;
        // The model value is a percent of the outer radius: radius 100 and 50 give a hole radius
        // of 50.
        radius = radius * model.adoe() / 100;
        return new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
    }

    private float CalculateOuterRadius(DataPoint dataPoint)
    {
        float radius = dataPoint.ajmi();
        // The series-level offset percent shrinks the circle so a shifted slice still fits: radius
        // 100 and 25 give 80, and 80 pushed out by 25% reaches 100.
        if (this.Series.aorj().xnv() >= 0)
        {
            radius /= 1 + this.Series.aorj().xnv() / 100f;
        }
        return radius;
    }

    private static LabelOffset CalculateLabelOffset(float startAngle, float sweepAngle, float radius, int offsetPercent, DataPoint dataPoint)
    {
        // A zero or negative percent yields an empty offset, so the slice stays in place.
        if (offsetPercent <= 0)
        {
            return new LabelOffset();
        }

        float angle = startAngle + 90f;
        double middleAngle = AngleConverter.aicv(angle + sweepAngle / 2f);
        float distance = radius * (offsetPercent / 100f);
        float dx = distance * (float)Math.Sin(middleAngle);
        float dy = -distance * (float)Math.Cos(middleAngle);
        SizeF extent = CalculateArcExtent(angle, sweepAngle, radius);
        RectangleF bounds = dataPoint.__n4fc82b26aecb47d2868c4efb();

        // When half the arc's width plus the shift would pass half the bounds width, dx is cut to
        // the space left. dy is then recomputed from the middle angle's tangent, so the shift
        // stays on the same line.
        if (extent.Width + Math.Abs(dx) > bounds.Width / 2f)
        {
            dx = (bounds.Width / 2f - extent.Width) * (dx < 0f ? -1 : 1);
            dy = -dx / (float)Math.Tan(middleAngle);
        }
        if (extent.Height + Math.Abs(dy) > bounds.Height / 2f)
        {
            dy = (bounds.Height / 2f - extent.Height) * (dy < 0f ? -1 : 1);
            dx = -dy * (float)Math.Tan(middleAngle);
        }

        LabelOffset offset = new LabelOffset();
        offset.ajqs(dx, dy);
        return offset;
    }

    /// <summary>
    /// Returns the largest horizontal and vertical reach of the arc from the centre, counting only
    /// the part of the arc in the quadrant holding its middle angle. Example: start 30, sweep 40
    /// gives middle 50, so the range is 0–90, width r·sin70 ≈ 0.94r and height r·cos30 ≈ 0.87r.
    /// </summary>
    private static SizeF CalculateArcExtent(float startAngle, float sweepAngle, float radius)
    {
        float endAngle = startAngle + sweepAngle;
        float middleAngle = startAngle + sweepAngle / 2f;
        // Floor also handles negative angles: a middle of -45 gives turns = -360, so it becomes
        // 315.
        float turns = (float)Math.Floor(middleAngle / 360f) * 360f;
        startAngle -= turns;
        endAngle -= turns;
        middleAngle -= turns;

        if (middleAngle >= 0f && middleAngle <= 90f)
        {
            startAngle = startAngle < 0f ? 0f : startAngle;
            endAngle = endAngle > 90f ? 90f : endAngle;
        }
        else if (middleAngle > 90f && middleAngle <= 180f)
        {
            startAngle = startAngle < 90f ? 90f : startAngle;
            endAngle = endAngle > 180f ? 180f : endAngle;
        }
        else if (middleAngle > 180f && middleAngle <= 270f)
        {
            startAngle = startAngle < 180f ? 180f : startAngle;
            endAngle = endAngle > 270f ? 270f : endAngle;
        }
        else if (middleAngle > 270f && middleAngle <= 360f)
        {
            startAngle = startAngle < 270f ? 270f : startAngle;
            endAngle = endAngle > 360f ? 360f : endAngle;
        }

        double startRadians = AngleConverter.aicv(startAngle);
        double endRadians = AngleConverter.aicv(endAngle);
        float width = MaxAbs(radius * (float)Math.Sin(startRadians), radius * (float)Math.Sin(endRadians));
        float height = MaxAbs(radius * (float)Math.Cos(startRadians), radius * (float)Math.Cos(endRadians));
        return new SizeF(width, height);
    }

    private static float MaxAbs(float first, float second)
    {
        return Math.Max(Math.Abs(first), Math.Abs(second));
    }

    private static GradientColorSet CreateArc(RectangleF squreOutRect, RectangleF circleOutRect, float angle, float sweepAngle)
    {
        GradientColorSet result = new GradientColorSet();
        PathBuilder path = new PathBuilder();
        ArcPath outerArc = new ArcPath(squreOutRect, (double)angle, (double)sweepAngle);
        path.nln(outerArc);
        // Without a hole, the outer arc is closed with a three-point polyline taken from its own
        // points.
        if (circleOutRect.IsEmpty)
        {
            path.nlp(new PointF[] { outerArc.aljt(), outerArc.aljz(), outerArc.alka() });
        }
        else
        {
            // The inner arc is traced backwards, from the end angle with a negative sweep, so the
            // outline runs along the outer arc, across, back along the inner arc and across again.
            ArcPath innerArc = new ArcPath(circleOutRect, (double)(angle + sweepAngle), (double)(-sweepAngle));
            path.nlm(outerArc.aljt(), innerArc.alka());
            path.nln(innerArc);
            path.nlm(innerArc.aljt(), outerArc.alka());
        }
        path.nln(true);
        result.idi((ShapeElement)path);
        return result;
    }

    private static float[] CalculateAngleWeights(ChartSeries series)
    {
        float[] angleWeights = new float[series.aord()];
        for (int i = 0; i < series.aord(); i++)
        {
            angleWeights[i] = (float)((NumericValue)series.aorb().arii(i)).ahld();
        }
        return angleWeights;
    }

    private static float CalculateSingleAngle(float[] angleWeights)
    {
        float sum = 0;
        for (int i = 0; i < angleWeights.Length; i++)
        {
            sum += angleWeights[i];
        }
        // A zero total makes every sweep 0 instead of dividing by zero.
        return (sum == 0f) ? 0f : 360f / sum;
    }
}
