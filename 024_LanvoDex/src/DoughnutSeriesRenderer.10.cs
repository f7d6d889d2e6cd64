internal partial class DoughnutSeriesRenderer : ChartSeriesRenderer
{
    public DoughnutSeriesRenderer(ChartObject chart) : base(chart)
    {
        model = (ChartModel)chart;
    }

    /// <summary>
    /// Only the first series in the model's list is drawn and labelled.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private ChartSeries Series()
    {
        return (ChartSeries)model.SeriesList()[0];
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool IsDoughnut()
    {
        return model.ChartType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
    }

    /// <summary>
    /// Slices are laid out clockwise from startAngle, each taking a share of 360 degrees in
    /// proportion to its value, and each one is both added to the target as a styled path and
    /// registered through AddShape for later lookup.
    /// </summary>
    internal override void Render(RenderContext context, RenderTarget target)
    {
        SliceElement element = (SliceElement)context;
        System.Drawing.PointF center = element.Center();
        float radius = GetRadius(element);
        System.Drawing.RectangleF outerBounds = GetOuterBounds(center, radius);
        System.Drawing.RectangleF holeBounds = GetHoleBounds(center, radius);
        float[] values = GetValues(Series());
        float degreesPerUnit = GetDegreesPerUnit(values);
        // Subtracting 90 turns the model's angle, measured from the top, into the System.Drawing
        // convention measured clockwise from the positive x axis, so a first-slice angle of 0
        // starts at 12 o'clock.
        float startAngle = model.FirstSliceAngle() - 90;
        for (int i = 0; i < values.Length; i++)
        {
            // With values 1, 1 and 2 the sum is 4 and degreesPerUnit is 90, giving sweeps of 90,
            // 90 and 180; a zero sum makes every sweep zero.
            float sweep = values[i] * degreesPerUnit;
            SliceStyle style = Series().PointStyles().Get(i);
            // The per-point explosion moves this slice, while GetRadius shrinks the whole chart by
            // the series default, so the outer and hole bounds are shifted together and a ring
            // segment moves as one piece.
            OffsetVector offset = GetExplosionOffset(startAngle, sweep, radius, style.Explosion(), element);
            System.Drawing.RectangleF sliceOuter = offset.Apply(outerBounds);
            System.Drawing.RectangleF sliceHole = offset.Apply(holeBounds);
            PathSource path = CreateSlicePath(sliceOuter, sliceHole, startAngle, sweep);
            SliceStyler.Apply(path, style.Format(), (ChartPalette)target.Theme().Palette(), i);
            target.Shapes().Add(path);
            SliceShape shape = SliceShape.Create(i, Series(), model, target, sliceOuter, sliceHole, startAngle, sweep);
            AddShape(shape);
            // Advancing by the sweep makes each slice start where the previous one ended.
            startAngle += sweep;
        }
    }

    protected override void RenderLabels(ChartLabelHost host, RenderTarget target)
    {
        // Label i is paired with point style i, so texts are expected in point order.
        string[] texts = GetLabelTexts(model, Series());
        for (int i = 0; i < texts.Length; i++)
        {
            LabelPart item = LabelFactory.Create(i, Series().PointStyles().Get(i), host.TextFormat(), target);
            host.AddLabel(item, texts[i]);
        }
    }

    private System.Drawing.RectangleF GetOuterBounds(System.Drawing.PointF center, float radius)
    {
        return new System.Drawing.RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
    }

    private System.Drawing.RectangleF GetHoleBounds(System.Drawing.PointF center, float radius)
    {
        System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
        // Outside doughnut charts the hole stays empty, which makes CreateSlicePath draw a pie
        // wedge to the centre instead of a ring segment.
        if (IsDoughnut())
        {
            ChartElement element = (ChartElement)model;
            // HoleSize is a percentage of the outer radius: radius 80 with hole size 50 gives a
            // hole radius of 40 and an 80 by 80 square.
            float holeRadius = radius * (float)element.HoleSize() / 100f;
            bounds = new System.Drawing.RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2f, holeRadius * 2f);
        }
        return bounds;
    }

    private float GetRadius(SliceElement element)
    {
        float radius = element.Radius();
        // Dividing by 1 plus the default explosion fraction leaves room for exploded slices:
        // radius 100 with explosion 25 becomes 80, and 80 pushed out by 25 percent of 80 reaches
        // 100 again; an explosion of 0 divides by 1.
        if (Series().DefaultPointStyle().Explosion() >= 0)
        {
            radius /= 1f + (float)Series().DefaultPointStyle().Explosion() / 100f;
        }
        return radius;
    }

    private static OffsetVector GetExplosionOffset(float startAngle, float sweep, float radius, int explosion, SliceElement element)
    {
        // Slices with no positive explosion stay in place.
        if (explosion <= 0)
        {
            return new OffsetVector();
        }
        // Adding 90 back gives an angle measured clockwise from the top, so sin gives the
        // horizontal shift and minus cos the vertical one along the slice's bisector, with y
        // growing downward.
        float angle = startAngle + 90f;
        double middle = AngleMath.ToRadians(angle + sweep / 2f);
        float distance = radius * ((float)explosion / 100f);
        float dx = distance * (float)System.Math.Sin(middle);
        float dy = (0f - distance) * (float)System.Math.Cos(middle);
        System.Drawing.SizeF extent = GetSliceExtent(angle, sweep, radius);
        System.Drawing.RectangleF plotArea = element.PlotArea();
        // When the slice's reach plus its shift would pass half the plot width, dx is cut to the
        // room left, keeping its sign, and dy is recomputed as -dx / tan so the shift stays on the
        // bisector.
        if (extent.Width + System.Math.Abs(dx) > plotArea.Width / 2f)
        {
            dx = (plotArea.Width / 2f - extent.Width) * ((dx < 0f) ? (-1) : 1);
            dy = (0f - dx) / (float)System.Math.Tan(middle);
        }
        // The same clamp is applied vertically, recomputing dx as -dy * tan, so a shift reduced by
        // the first clamp can be reduced again here.
        if (extent.Height + System.Math.Abs(dy) > plotArea.Height / 2f)
        {
            dy = (plotArea.Height / 2f - extent.Height) * ((dy < 0f) ? (-1) : 1);
            dx = (0f - dy) * (float)System.Math.Tan(middle);
        }
        OffsetVector offset = new OffsetVector();
        offset.Set(dx, dy);
        return offset;
    }

    /// <summary>
    /// Measures how far a slice reaches from the centre horizontally and vertically, using only the
    /// part of it inside the quadrant that holds its middle angle; angles run clockwise from the
    /// top.
    /// </summary>
    private static System.Drawing.SizeF GetSliceExtent(float startAngle, float sweep, float radius)
    {
        float endAngle = startAngle + sweep;
        float middleAngle = startAngle + sweep / 2f;
        // Removing whole turns of the middle angle brings it into 0 to 360 while keeping start and
        // end in step with it.
        float turns = (float)System.Math.Floor(middleAngle / 360f) * 360f;
        startAngle -= turns;
        endAngle -= turns;
        middleAngle -= turns;
        // Example: start -20 and sweep 60 give middle 10, so start is clipped to 0 and end stays
        // 40; width is then max(0, r sin 40) = 0.64r and height max(r cos 0, r cos 40) = r.
        if (middleAngle >= 0f && middleAngle <= 90f)
        {
            if (startAngle < 0f)
            {
                startAngle = 0f;
            }
            if (endAngle > 90f)
            {
                endAngle = 90f;
            }
        }
        else if (middleAngle > 90f && middleAngle <= 180f)
        {
            if (startAngle < 90f)
            {
                startAngle = 90f;
            }
            if (endAngle > 180f)
            {
                endAngle = 180f;
            }
        }
        else if (middleAngle > 180f && middleAngle <= 270f)
        {
            if (startAngle < 180f)
            {
                startAngle = 180f;
            }
            if (endAngle > 270f)
            {
                endAngle = 270f;
            }
        }
        else if (middleAngle > 270f && middleAngle <= 360f)
        {
            if (startAngle < 270f)
            {
                startAngle = 270f;
            }
            if (endAngle > 360f)
            {
                endAngle = 360f;
            }
        }
        double start = AngleMath.ToRadians(startAngle);
        double end = AngleMath.ToRadians(endAngle);
        // Only the two clipped end angles are checked, which is enough because sin and cos are
        // monotonic within one quadrant.
        float width = MaxAbs(radius * (float)System.Math.Sin(start), radius * (float)System.Math.Sin(end));
        float height = MaxAbs(radius * (float)System.Math.Cos(start), radius * (float)System.Math.Cos(end));
        return new System.Drawing.SizeF(width, height);
    }

    private static float MaxAbs(float first, float second)
    {
        return System.Math.Max(System.Math.Abs(first), System.Math.Abs(second));
    }

    private static PathSource CreateSlicePath(System.Drawing.RectangleF outerBounds, System.Drawing.RectangleF holeBounds, float startAngle, float sweep)
    {
        PathSource path = new PathSource();
        PathBuilder builder = new PathBuilder();
        ArcSegment outerArc = new ArcSegment(outerBounds, startAngle, sweep);
        builder.AddArc(outerArc);
        if (!holeBounds.IsEmpty)
        {
            // The inner arc runs backward from the slice's end angle to its start, so the outline
            // goes out along the outer arc, across, back along the hole and across again without
            // doubling back.
            ArcSegment innerArc = new ArcSegment(holeBounds, startAngle + sweep, 0f - sweep);
            builder.AddLine(outerArc.EndPoint(), innerArc.StartPoint());
            builder.AddArc(innerArc);
            builder.AddLine(innerArc.EndPoint(), outerArc.StartPoint());
        }
        else
        {
            // Without a hole the outline closes through the arc's centre, giving a pie wedge.
            builder.AddLines(new System.Drawing.PointF[3]
            {
                outerArc.EndPoint(),
                outerArc.Center(),
                outerArc.StartPoint()
            });
        }
        builder.CloseFigure(true);
        path.Add(builder);
        return path;
    }

    private static float[] GetValues(ChartSeries series)
    {
        float[] values = new float[series.PointCount()];
        for (int i = 0; i < series.PointCount(); i++)
        {
            // Values are taken by point index, so values[i] lines up with point style i in Render.
            values[i] = (float)((DataPoint)series.Points().Get(i)).Value();
        }
        return values;
    }

    private static float GetDegreesPerUnit(float[] values)
    {
        float sum = 0f;
        for (int i = 0; i < values.Length; i++)
        {
            sum += values[i];
        }
        // A zero sum returns 0 instead of dividing, so an all-zero series draws no visible slices.
        return (sum == 0f) ? 0f : 360f / sum;
    }
}
