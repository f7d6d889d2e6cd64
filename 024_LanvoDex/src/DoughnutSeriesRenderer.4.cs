using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

/// <summary>
/// Doughnut chart plot.
/// </summary>
internal class DoughnutSeriesRenderer : ChartRendererBase
{
    /// <summary>
    /// Constructs a doughnut chart.
    /// </summary>
    /// <param name="model">the model containing the doughnut elements</param>
    public DoughnutSeriesRenderer(ChartElement model)
        : base(model)
    {
        wob = (DmlChart)model;
    }

    private ChartSeriesGroup SeriesGroup
    {
        get
        {
            return (ChartSeriesGroup)wob.igt()[0];
        }
    }

    private bool IsDoughnut
    {
        get
        {
            return wob.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;
        }
    }

    internal override void RenderChart(ChartItem item, RenderContext context)
    {
        ChartDataPoint assetPlotGroup = (ChartDataPoint)item;
        PointF center = assetPlotGroup.__n9f14025af0065b30e47e23eb();
        float outerRadius = GetOuterRadius(assetPlotGroup);
        RectangleF outerRectangle = (GetOuterRectangle(center, outerRadius));
        RectangleF innerRectangle = GetInnerRectangle(center, outerRadius);

        float[] angles = GetValues(SeriesGroup);
        // The factor scales each value to degrees so the slices fill 360. For values 1 and 3 the
        // sum is 4 and the factor is 90, giving extents of 90 and 270. A zero total makes the
        // factor zero.
        float angleSum = GetAngleFactor(angles);

        /* Start the pie from the very beginning. */
        float currentStart = wob.__n6b86b273ff34fce19d6b804e() - 90;

        // Slices are drawn in series order, each starting where the previous one ended.
        for (int i = 0; i < angles.Length; i++)
        {
            float extent = angles[i] * angleSum;
            ChartCategory series = SeriesGroup.amms().qex(i);

            // The slope shifts this slice outward along its mid angle by the series percentage; a
            // percentage of zero or less leaves the slice in place.
            PointTransform slope = GetSlope(currentStart, extent, outerRadius, series.woq(), assetPlotGroup);

            /*
             * The outer rectangle is assumed to the outer bounds of the pie
             * chart, so we move corners rather than just sides to make space for
             * the slopes.
             */
            RectangleF newOuterRect = slope.ahuy(outerRectangle);
            RectangleF newInnerRect = slope.ahuy(innerRectangle);

            GradientSourcePath path = CreatePath(newOuterRect, newInnerRect, currentStart,
                    extent);
            MathHelper.afsi(path, series.wov(), (ChartStyle)(context.aeiq().nph()), i);
            context.aeip().iaz((RenderItem)path);
            SectorElement dataPoint = SectorElement.amli(i, SeriesGroup, wob, context,
                    newOuterRect, newInnerRect, currentStart, extent);
            __n5feceb66ffc86f38d952786c(dataPoint);

            // Advancing by the extent keeps the slices touching with no gaps or overlap.
            currentStart += extent;
        }
    }

    protected override void RenderLabels(ChartTextHost host, RenderContext context)
    {
        // Each label index matches the slice drawn with the same index in RenderChart.
        string[] categories = ChartRendererBase.__n5feceb66ffc86f38d952786c(wob, SeriesGroup);

        for (int i = 0; i < categories.Length; i++)
        {
            ChartLabel categoryLabel = (ChartLabelFactory.unc(i,
                    SeriesGroup.amms().qex(i), host.amkj(), context));
            host.amkw((RenderItem)categoryLabel, categories[i]);
        }
    }

    private RectangleF GetOuterRectangle(PointF center, float radius)
    {
        return new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
    }

    /// <summary>
    /// Only a doughnut gets an inner rectangle. A pie gets RectangleF.Empty, which CreatePath reads
    /// as "no hole".
    /// </summary>
    private RectangleF GetInnerRectangle(PointF center, float outerRadius)
    {
        RectangleF retval = RectangleF.Empty;

        if (IsDoughnut)
        {
            PieSizeProvider donutChart = (PieSizeProvider)wob;
            // The inner size is a percentage of the outer radius, so 50 on a radius of 80 gives an
            // inner radius of 40.
            float innerSize = outerRadius * donutChart.aced() / 100;
            retval = (new RectangleF(center.X - innerSize, center.Y - innerSize, innerSize * 2, innerSize * 2));
        }

        return retval;
    }

    private float GetOuterRadius(ChartDataPoint dataPoint)
    {
        float defaultRadius = dataPoint.ahqo();

        // The radius is shrunk so pulled-out slices still fit. For example, 25 percent divides the
        // radius by 1.25, so 100 becomes 80.
        if (SeriesGroup.ammr().woq() >= 0)
        {
            defaultRadius /= (1 + SeriesGroup.ammr().woq() / 100f);
        }

        return defaultRadius;
    }

    /// <summary>
    /// Calculates the slope that moves the side of the circle next to the
    /// current indentation. The slope is a transform that moves a given
    /// rectangle to the right place.
    /// </summary>
    /// <param name="currentStart">the starting angle for the indentation</param>
    /// <param name="extent">the extent of the indentation</param>
    /// <param name="radius">the radius of the outer circle</param>
    /// <param name="percentage">the percentage the indentation is moved</param>
    /// <param name="dataPoint">the plot area whose bounds limit the slope</param>
    /// <returns>the slope</returns>
    private static PointTransform GetSlope(float currentStart, float extent, float radius, int percentage, ChartDataPoint dataPoint)
    {
        // With no pull-out, an empty transform is returned and the rectangles are used unchanged.
        if (percentage <= 0)
        {
            return new PointTransform();
        }

        // Adding 90 undoes the -90 start offset, so angles here count from the top. That matches
        // sin for X and -cos for Y.
        float startAngle = currentStart + 90.0f;
        double cornerAngle = AngleUtil.agkg(startAngle + extent / 2f);
        float extra = radius * (percentage / 100.0f);
        float slopeX = extra * (float)Math.Sin(cornerAngle);
        float slopeY = -extra * (float)Math.Cos(cornerAngle);
        SizeF dists = (GetDistances(startAngle, extent, radius));
        RectangleF bounds = dataPoint.__n4fc82b26aecb47d2868c4efb();
        // If the shifted slice would pass half the bounds width, X is clamped. Y is then
        // recomputed from the tangent so the shift keeps its direction.
        if (dists.Width + Math.Abs(slopeX) > bounds.Width / 2)
        {
            slopeX = (bounds.Width / 2 - dists.Width)
                    * (slopeX < 0 ? -1 : 1);
            slopeY = -slopeX / (float)Math.Tan(cornerAngle);
        }
        // The height check runs after the width clamp and can shrink X again through the same
        // tangent relation.
        if (dists.Height + Math.Abs(slopeY) > bounds.Height / 2)
        {
            slopeY = (bounds.Height / 2 - dists.Height)
                    * (slopeY < 0 ? -1 : 1);
            slopeX = -slopeY * (float)Math.Tan(cornerAngle);
        }
        PointTransform slope = new PointTransform();
        slope.ahuy(slopeX, slopeY);
        return slope;
    }

    /// <summary>
    /// The slice's angles are clipped to the quadrant holding its mid angle, so the result measures
    /// only that quadrant's reach. The angles are first shifted by whole turns so the mid angle
    /// lies in 0 to 360.
    /// </summary>
    private static SizeF GetDistances(float startAngle, float extent, float radius)
    {
        float endAngle = startAngle + extent;
        float currentMidAngle = startAngle + extent / 2;
        float turns = (float)Math.Floor(currentMidAngle / 360f) * 360f;
        startAngle -= turns;
        endAngle -= turns;
        currentMidAngle -= turns;

        if (currentMidAngle >= 0 && currentMidAngle <= 90)
        {
            if (startAngle < 0)
            {
                startAngle = 0;
            }
            if (endAngle > 90)
            {
                endAngle = 90;
            }
        }
        else if (currentMidAngle > 90 && currentMidAngle <= 180)
        {
            if (startAngle < 90)
            {
                startAngle = 90;
            }
            if (endAngle > 180)
            {
                endAngle = 180;
            }
        }
        else if (currentMidAngle > 180 && currentMidAngle <= 270)
        {
            if (startAngle < 180)
            {
                startAngle = 180;
            }
            if (endAngle > 270)
            {
                endAngle = 270;
            }
        }
        else if (currentMidAngle > 270 && currentMidAngle <= 360)
        {
            if (startAngle < 270)
            {
                startAngle = 270;
            }
            if (endAngle > 360)
            {
                endAngle = 360;
            }
        }

        double startAngleRad = AngleUtil.agkg(startAngle);
        double endAngleRad = AngleUtil.agkg(endAngle);
        float height = (MaxAbs(radius * (float)Math.Sin(startAngleRad),
                radius * (float)Math.Sin(endAngleRad)));
        float width = (MaxAbs(radius * (float)Math.Cos(startAngleRad),
                radius * (float)Math.Cos(endAngleRad)));
        // The first component is the sine-based reach and is compared against Width by GetSlope;
        // the cosine-based reach goes second.
        return new SizeF(height, width);
    }

    private static float MaxAbs(float first, float second)
    {
        return Math.Max(Math.Abs(first), Math.Abs(second));
    }

    private static GradientSourcePath CreatePath(RectangleF outerRect, RectangleF innerRect, float startAngle, float extent)
    {
        GradientSourcePath indentation = new GradientSourcePath();
        GeometryPath path = new GeometryPath();
        ArcSegment outerObj = new ArcSegment(outerRect, startAngle, extent);
        path.nfa(outerObj);

        // For a doughnut, the inner arc runs backward from the end angle. This lets the path go
        // out along the outer arc and return along the inner one as one closed ring segment.
        if (!innerRect.IsEmpty)
        {
            ArcSegment innerObj = new ArcSegment(innerRect, startAngle + extent, -extent);
            path.nez(outerObj.ajlq(), innerObj.ajlx());
            path.nfa(innerObj);
            path.nez(innerObj.ajlq(), outerObj.ajlx());
        }
        else
        {
            path.nfc(new PointF[] { outerObj.ajlq(), outerObj.ajlw(), outerObj.ajlx() });
        }

        // The path is closed so the last edge returns to the outer arc's start.
        path.nfa(true);
        indentation.iaz((RenderItem)path);
        return indentation;
    }

    private static float[] GetValues(ChartSeriesGroup group)
    {
        // There is one value per point in the group; its order sets the slice order and matches
        // the category index used for labels.
        float[] values = new float[group.amml()];
        for (int i = 0; i < group.amml(); i++)
        {
            values[i] = (float)((ValueNode)group.ammj().aozh(i)).afsr();
        }
        return values;
    }

    private static float GetAngleFactor(float[] values)
    {
        float sum = 0;
        for (int i = 0; i < values.Length; i++)
        {
            sum += values[i];
        }
        return (sum == 0f) ? 0f : 360f / sum;
    }
}
