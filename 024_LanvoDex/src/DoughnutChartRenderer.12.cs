/*
 * Draws a pie or doughnut chart from the first series of a DmlChart. Each numeric value becomes a
 * sector whose sweep is its share of 360 degrees. Render walks the values in order and carries the
 * start angle forward. For each one it builds outer and, for doughnuts, inner bounds, moves them
 * by the explosion offset, builds a sector path, styles it and adds it to the plane context, then
 * hands a CurveSegment layout to a base-class member. RenderLabels draws one label per entry of
 * the label array against the matching series point.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal partial class DoughnutChartRenderer : AnnotationRendererBase {
    public DoughnutChartRenderer(Annotation annotation)
        : base(annotation) {
        // The cast throws InvalidCastException unless the annotation is a DmlChart.
        xfw = (DmlChart)annotation;
    }

    private ChartBounds GetSeries() {
        // Only the series at index 0 is drawn.
        return (ChartBounds)xfw.jbj()[0];
    }

    private bool IsDoughnut() {
        return xfw.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;
    }

    internal override void Render(RenderContext2 renderContext, ChartPlaneContext planeContext) {
        DataPoint labelsSetLayout = (DataPoint)renderContext;
        PointF center = labelsSetLayout.__n9f14025af0065b30e47e23eb();
        float chartSize = GetRadius(labelsSetLayout);
        RectangleF outerBounds = GetOuterBounds(center, chartSize);
        RectangleF innerBounds = GetInnerBounds(center, chartSize);
        float[] sectorValues = GetValues(GetSeries());
        float valueToAngle = GetValueToAngle(sectorValues);
        // The chart's start angle is shifted by -90 degrees, and GetExplosionOffset adds the 90
        // back before computing a direction.
        float startAngle = xfw.__n6b86b273ff34fce19d6b804e() - 90f;
        for (int index = 0; index < sectorValues.Length; index++) {
            // With values 1 and 3, valueToAngle is 360/4 = 90, so the sweeps are 90 and 270
            // degrees.
            float currentSectorPercent = sectorValues[index] * valueToAngle;
            SeriesPoint invertedSector = GetSeries().amqc().qwz(index);
            TransformMatrix offset = GetExplosionOffset(startAngle, currentSectorPercent, chartSize, invertedSector.xgm(), labelsSetLayout);
            RectangleF sectorOuterBounds = offset.aidi(outerBounds);
            RectangleF sectorInnerBounds = offset.aidi(innerBounds);
            ChartBuilder sectorPath = CreateSectorPath(sectorOuterBounds, sectorInnerBounds, startAngle, currentSectorPercent);
            ChartLayoutHelper.AppendEntries(sectorPath, invertedSector.xgq(), (StrokeStyle)planeContext.aety().ojf(), index);
            planeContext.aetx().__nad57366865126e55649ecb23((CanvasElement)sectorPath);
            CurveSegment sectorLayout = CurveSegment.amor(index, GetSeries(), xfw, planeContext, sectorOuterBounds, sectorInnerBounds, startAngle, currentSectorPercent);
            __n5feceb66ffc86f38d952786c(sectorLayout);
            startAngle += currentSectorPercent;
        }
    }

    protected override void RenderLabels(AppearanceStream stream, ChartPlaneContext planeContext) {
        string[] labels = __n5feceb66ffc86f38d952786c(xfw, GetSeries());
        for (int index = 0; index < labels.Length; index++) {
            ShapeNode labelPath = ShapeFactory2.vfu(index, GetSeries().amqc().qwz(index), stream.amns(), planeContext);
            stream.amof((CanvasElement)labelPath, labels[index]);
        }
    }

    private RectangleF GetOuterBounds(PointF center, float radius) {
        return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
    }

    private RectangleF GetInnerBounds(PointF center, float radius) {
        if (!IsDoughnut()) {
            return RectangleF.Empty;
        }
        DoughnutOptions doughnut = (DoughnutOptions)xfw;
        // The hole size is a percentage of the outer radius: with radius 80 and 50 the hole radius
        // is 40, giving 80 by 80 bounds.
        float innerCircleSize = radius * doughnut.acsd() / 100f;
        return new RectangleF(center.X - innerCircleSize, center.Y - innerCircleSize, innerCircleSize * 2f, innerCircleSize * 2f);
    }

    private float GetRadius(DataPoint layout) {
        float size = layout.ahyy();
        // A negative value leaves the size unchanged. Otherwise, size 120 with explosion 20 gives
        // radius 100, so radius plus a 20% offset equals the original 120.
        if (GetSeries().amqb().xgm() < 0) {
            return size;
        }
        size /= 1f + GetSeries().amqb().xgm() / 100f;
        return size;
    }

    private static TransformMatrix GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, DataPoint layout) {
        // With zero or negative explosion, a new TransformMatrix is returned with no offset
        // applied to it.
        if (explosion <= 0) {
            return new TransformMatrix();
        }
        float midAngle = startAngle + 90f;
        double radAngle = ChannelMath.agvu(midAngle + sweepAngle / 2f);
        // The offset length is a percentage of the radius: radius 100 with explosion 25 moves the
        // sector 25 units along the bisector of its sweep.
        float offsetLength = radius * (explosion / 100f);
        float offsetX = offsetLength * (float)Math.Sin(radAngle);
        float offsetY = -offsetLength * (float)Math.Cos(radAngle);
        SizeF sectorSize = GetSectorExtent(midAngle, sweepAngle, radius);
        RectangleF plotArea = layout.__n4fc82b26aecb47d2868c4efb();
        // If the sector's extent plus the horizontal offset passes half the plot width, the offset
        // is cut to fit. The vertical offset is then recomputed through the tangent, so the move
        // stays along the same direction.
        if (sectorSize.Width + Math.Abs(offsetX) > plotArea.Width / 2f) {
            offsetX = (plotArea.Width / 2f - sectorSize.Width) * ((offsetX < 0f) ? -1 : 1);
            offsetY = -offsetX / (float)Math.Tan(radAngle);
        }
        // The same clamp is applied against half the plot height, recomputing the horizontal
        // offset afterwards.
        if (sectorSize.Height + Math.Abs(offsetY) > plotArea.Height / 2f) {
            offsetY = (plotArea.Height / 2f - sectorSize.Height) * ((offsetY < 0f) ? -1 : 1);
            offsetX = -offsetY * (float)Math.Tan(radAngle);
        }
        TransformMatrix offset = new TransformMatrix();
        offset.aidi(offsetX, offsetY);
        return offset;
    }

    /// <summary>
    /// Estimates how far a sector reaches from the centre. It removes whole turns from the angles,
    /// clips start and end to the quadrant that holds the middle angle, and takes the larger
    /// absolute sine and cosine times the radius. Start 30 with sweep 40 gives middle 50, clipped
    /// range 30 to 70, width 0.94r and height 0.87r.
    /// </summary>
    private static SizeF GetSectorExtent(float startAngle, float sweepAngle, float radius) {
        float end = startAngle + sweepAngle;
        float middle = startAngle + sweepAngle / 2f;
        // Floor also handles negative angles: middle -30 gives floor(-0.083) = -1, so 360 is added
        // and the middle becomes 330.
        float turns = (float)Math.Floor(middle / 360f) * 360f;
        startAngle -= turns;
        end -= turns;
        middle -= turns;
        if (middle >= 0f && middle <= 90f) {
            startAngle = (startAngle < 0f) ? 0f : startAngle;
            end = (end > 90f) ? 90f : end;
        } else if (middle > 90f && middle <= 180f) {
            startAngle = (startAngle < 90f) ? 90f : startAngle;
            end = (end > 180f) ? 180f : end;
        } else if (middle > 180f && middle <= 270f) {
            startAngle = (startAngle < 180f) ? 180f : startAngle;
            end = (end > 270f) ? 270f : end;
        } else if (middle > 270f && middle <= 360f) {
            startAngle = (startAngle < 270f) ? 270f : startAngle;
            end = (end > 360f) ? 360f : end;
        }
        double startRadians = ChannelMath.agvu(startAngle);
        double endRadians = ChannelMath.agvu(end);
        float width = MaxAbs(radius * (float)Math.Sin(startRadians), radius * (float)Math.Sin(endRadians));
        float height = MaxAbs(radius * (float)Math.Cos(startRadians), radius * (float)Math.Cos(endRadians));
        return new SizeF(width, height);
    }

    private static float MaxAbs(float first, float second) {
        return Math.Max(Math.Abs(first), Math.Abs(second));
    }

    private static ChartBuilder CreateSectorPath(RectangleF outerBounds, RectangleF innerBounds, float startAngle, float sweepAngle) {
        ChartBuilder sectorPath = new ChartBuilder();
        BezierElement sectorFigure = new BezierElement();
        ArcGeometry arcOuterBounds = new ArcGeometry(outerBounds, (double)startAngle, (double)sweepAngle);
        sectorFigure.nyx(arcOuterBounds);
        // For a doughnut the inner arc runs backwards, starting at the end angle with a negative
        // sweep. Joining lines between the arc ends then make one continuous outline.
        if (!innerBounds.IsEmpty) {
            ArcGeometry arcInnerBounds = new ArcGeometry(innerBounds, (double)(startAngle + sweepAngle), (double)(-sweepAngle));
            sectorFigure.nyy(arcOuterBounds.ajsi(), arcInnerBounds.ajsh());
            sectorFigure.nyx(arcInnerBounds);
            sectorFigure.nyy(arcInnerBounds.ajsi(), arcOuterBounds.ajsh());
        } else {
            // Without a hole, the figure is finished with a three-point polyline through points
            // taken from the outer arc.
            sectorFigure.nyw(new PointF[] {
                arcOuterBounds.ajsi(),
                arcOuterBounds.ajsg(),
                arcOuterBounds.ajsh()
            });
        }
        sectorFigure.nyx(true);
        sectorPath.__nad57366865126e55649ecb23((CanvasElement)sectorFigure);
        return sectorPath;
    }

    private static float[] GetValues(ChartBounds series) {
        float[] values = new float[series.ampu()];
        for (int index = 0; index < series.ampu(); index++) {
            // Each value must be a NumericDataValue, or the cast throws.
            values[index] = (float)((NumericDataValue)series.amps().apch(index)).GetValue();
        }
        return values;
    }

    private static float GetValueToAngle(float[] values) {
        float sum = 0f;
        for (int index = 0; index < values.Length; index++) {
            sum += values[index];
        }
        // A zero total gives a factor of 0, so every sweep is 0 and there is no division by zero.
        return (sum == 0f) ? 0f : 360f / sum;
    }
}
