/*
 * Draws a pie or doughnut from the chart's first series. Each point value becomes a slice whose
 * sweep is its share of 360 degrees, and the slices are laid end to end from the first-slice
 * angle. For each slice the renderer sizes an outer rectangle and, for a doughnut, an inner one.
 * It then shifts them by the point's explosion, builds a closed path, styles it, hands it to the
 * render state and queues a data label layout. PlotValues draws the label text separately.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class DoughnutSeriesRenderer : ChartPlotter {

    private readonly sprẩ pieChart;

    public DoughnutSeriesRenderer(sprᷯ chart) : base(chart) {
        this.pieChart = (sprẩ)chart;
    }

    private ChartModel GetSeries() {
        // Only the first entry of ᜎ() is drawn.
        return (ChartModel)this.pieChart.ᜎ()[0];
    }
    private bool IsDoughnut()
    {
        return this.pieChart.get_ChartType() == DmlChartType.DoughnutChart;
    }
    internal override void Plot(IChartPlane chartPlane, ChartContext2 chartContext) {
        sprᾈ pie=(sprᾈ)chartPlane;
        PointF point = pie.Center();
        float a=GetRadius(pie);
        RectangleF ellipse = this.GetOuterRectangle(point, a);
        RectangleF ellipse2 = this.GetInnerRectangle(point, a);
        float[] array = GetValues(GetSeries());
        float num = GetScale(array);
        // The -90 shift is undone by GetExplosionOffset, which adds 90 back before working out
        // directions.
        float num2 = this.pieChart.get_FirstSliceAngle() - 90;
        for (int i = 0; i < array.Length; i++)
        {
            // Values 1, 1 and 2 give scale 90, so the sweeps are 90, 90 and 180.
            float num3 = array[i] * num;
            DataLabelOptions cdPoint = this.GetSeries().Axes().ᜀ(i);
            TransformMatrix princePoint = GetExplosionOffset(num2, num3, a, cdPoint.Rotation(), pie);
            // Both rectangles go through the same matrix, so a doughnut's hole moves with its
            // ring.
            RectangleF rect = princePoint.ᜀ(ellipse);
            RectangleF rect2 = princePoint.ᜀ(ellipse2);
            sprḖ path = CreateSlicePath(rect, rect2, num2, num3);
            sprᾫ.AppendElements(path, cdPoint.Style(),(ThemedShapeBase)chartContext.StyleResolver().fde(), i);
            chartContext.CurrentState().ᜁ(path);
            DataLabelLayout context = DataLabelLayout.CreateWithOffset(i,this.GetSeries(),this.pieChart,chartContext,rect,rect2,num2,num3);
            this.AddElement(context);
            // Each slice starts where the previous one ended.
            num2 += num3;
        }
    }

		protected override void PlotValues(ChartContext chartContext, ChartContext2 renderContext)
		{
			string[] array = ChartPlotter.BuildLabels(this.pieChart, this.GetSeries());
			for (int i = 0; i < array.Length; i++)
			{
                // Index i pairs each label with the matching point's options.
                DocumentNode textContext = ShapeFactory.CreatePathFromRectangle(i, this.GetSeries().Axes().ᜀ(i), chartContext.ᜋ(), renderContext);
                chartContext.ᜀ(textContext, array[i]);
			}
		}
        
    private RectangleF GetOuterRectangle(PointF center,float radius) {
        return new RectangleF(center.X - radius, center.Y - radius, 2 * radius, 2 * radius);
    }
        
    private RectangleF GetInnerRectangle(PointF center, float radius)
    {
        RectangleF rect;
        if (!this.IsDoughnut())
        {
            // Empty tells CreateSlicePath to draw a wedge with no hole.
            rect = RectangleF.Empty;
        }
        else
        {
            DoughnutChartDefinition doughnutFormat = (DoughnutChartDefinition)this.pieChart;
            // HoleSize is a percentage of the outer radius: radius 100 and hole 50 give an inner
            // rectangle 100 wide on the same centre.
            float num = radius * doughnutFormat.HoleSize() / 100f;
            rect = new RectangleF(center.X - num, center.Y - num, 2 * num, 2 * num);
        }
        return rect;
    }
    private float GetRadius(sprᾈ plane) {
        float num = plane.Height();
        if (this.GetSeries().Options().ᜀ() >= 0)
        {
            // A value of 25 shrinks a height of 200 to 160, leaving room for exploded slices. A
            // negative value leaves the height unchanged.
            num /= 1f + this.GetSeries().Options().ᜀ() / 100f;
        }
        return num;
    }
        
    private static TransformMatrix GetExplosionOffset(float startAngle,float sweepAngle,float radius,int explosion,sprᾈ plane) {
        if (explosion <= 0)
        {
            // A new matrix with no offset applied.
            return new TransformMatrix();
        }
        float num = startAngle + 90f;
        // The offset runs along the slice's bisector. With num 0 and sweep 90 the bisector is 45
        // degrees, so radius 100 and explosion 20 give distance 20, x about 14.1 and y about
        // -14.1.
        double rad1 = MathUtil.DegreesToRadians(num + sweepAngle / 2f);
        float num2 = radius * (explosion / 100f);
        float num3 = num2 * (float)System.Math.Sin(rad1);
        float num4 = -num2 * (float)System.Math.Cos(rad1);
        SizeF extent = DoughnutSeriesRenderer.GetSliceExtent(num, sweepAngle, radius);
        RectangleF bounds = plane.GetBounds();
        // If the shifted slice would pass half the plane width, x is cut to the room left and y is
        // recomputed through the tangent so the offset stays on the bisector. The height check
        // then does the same for y.
        if (extent.Width + System.Math.Abs(num3) > bounds.Width / 2f)
        {
            num3 = (bounds.Width / 2f - extent.Width) * ((num3 < 0f) ? -1 : 1);
            num4 = -num3 / (float)System.Math.Tan(rad1);
        }
        if (extent.Height + System.Math.Abs(num4) > bounds.Height / 2f)
        {
            num4 = (bounds.Height / 2f - extent.Height) * ((num4 < 0f) ? -1 : 1);
            num3 = -num4 * (float)System.Math.Tan(rad1);
        }
        TransformMatrix offset = new TransformMatrix();
        offset.ᜀ(num3, num4);
        return offset;
    }

    private static SizeF GetSliceExtent(float startAngle, float sweepAngle, float radius)
    {
        float val = startAngle + sweepAngle;
        float val2 = startAngle + sweepAngle / 2f;
        // Whole turns of the midpoint are removed so that the midpoint lies in [0, 360) and
        // exactly one quadrant branch matches.
        float turns = (float)Math.Floor(val2 / 360f) * 360f;
        startAngle -= turns;
        val -= turns;
        val2 -= turns;
        // Start and end are clamped to the quadrant that holds the midpoint.
        if (val2 >= 0f && val2 <= 90f)
        {
            startAngle = (startAngle < 0f) ? 0f : startAngle;
            val = (val > 90f) ? 90f : val;
        }
        else if (val2 > 90f && val2 <= 180f)
        {
            startAngle = (startAngle < 90f) ? 90f : startAngle;
            val = (val > 180f) ? 180f : val;
        }
        else if (val2 > 180f && val2 <= 270f)
        {
            startAngle = (startAngle < 180f) ? 180f : startAngle;
            val = (val > 270f) ? 270f : val;
        }
        else if (val2 > 270f && val2 <= 360f)
        {
            startAngle = (startAngle < 270f) ? 270f : startAngle;
            val = (val > 360f) ? 360f : val;
        }
        double deg = MathUtil.DegreesToRadians(startAngle);
        double deg2 = MathUtil.DegreesToRadians(val);
        // The width comes from sines, matching the sine-based x offset. Start 0 and end 90 with
        // radius 100 give an extent of 100 by 100.
        float num = DoughnutSeriesRenderer.MaxAbs(radius * (float)System.Math.Sin(deg), radius * (float)System.Math.Sin(deg2));
        float num2 = DoughnutSeriesRenderer.MaxAbs(radius * (float)System.Math.Cos(deg), radius * (float)System.Math.Cos(deg2));
        return new SizeF(num, num2);
    }
    private static float MaxAbs(float first, float second)
    {
        return Math.Max(Math.Abs(first), Math.Abs(second));
    }

    private static sprḖ CreateSlicePath(RectangleF outer, RectangleF inner, float startAngle, float sweepAngle)
    {
        sprḖ path = new sprḖ();
        PathFigure2 pathSegmentBuilder = new PathFigure2();
        EllipseArc outerArc = new EllipseArc(outer, (double)startAngle, (double)sweepAngle);
        pathSegmentBuilder.AddSegments(outerArc);
        if (!inner.IsEmpty)
        {
            // The inner arc runs backwards from the slice end, so outer arc, line, inner arc and
            // line form one ring segment.
            EllipseArc innerArc = new EllipseArc(inner, (double)(startAngle + sweepAngle), (double)(-sweepAngle));
            pathSegmentBuilder.AddLine(outerArc.EndPoint(), innerArc.StartPoint());
            pathSegmentBuilder.AddSegments(innerArc);
            pathSegmentBuilder.AddLine(innerArc.EndPoint(), outerArc.StartPoint());
        }
        else
        {
            // Without a hole, the wedge is closed through the arc's get_MaxCorner point.
            pathSegmentBuilder.AddPolyline(new PointF[]
				{
					outerArc.EndPoint(),
					outerArc.get_MaxCorner(),
					outerArc.StartPoint()
				});
        }
        pathSegmentBuilder.set_IsClosed(true);
        path.ᜁ(pathSegmentBuilder);
        return path;
    }
    private static float[] GetValues(ChartModel series) {
        // One value per point, in point order, so each array index matches the options index used
        // in Plot.
        float[] array = new float[series.PointCount()];
        for (int i = 0; i < series.PointCount(); i++)
        {
            array[i] = (float)((sprោ)series.SecondarySeries().ᜀ(i)).ᜆ();
        }
        return array;
    }
    private static float GetScale(float[] values)
    {
        float num = 0f;
        for (int i = 0; i < values.Length; i++)
        {
            num += values[i];
        }
        // A total of zero gives a scale of zero, so every sweep is empty.
        return (num == 0f) ? 0f : 360f / num;
    }
}
