internal partial class SliceLabelRenderer : LabelRendererBase {
    /// <summary>
    /// The context is kept as a ChartHost in xqx; a context of any other type makes this cast throw
    /// InvalidCastException.
    /// </summary>
    public SliceLabelRenderer(ChartContext context) : base(context) {
        xqx = (ChartHost)context;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private SeriesCollection GetSeries() {
        // Each call reads the first entry of xqx.imt() again and casts it, so this renderer only
        // draws and labels that first entry.
        return (SeriesCollection)xqx.imt()[0];
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool IsDoughnut() {
        return xqx.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
    }

    /// <summary>
    /// Walks the series values in order, turning each one into a slice shape and a SliceElement
    /// that share the same offset bounds and angles.
    /// </summary>
    internal override void RenderPoints(RenderContext renderContext, ChartContext2 chartContext) {
        PieSlice slice = (PieSlice)renderContext;
        System.Drawing.PointF center = slice.__naea92132c4cbeb263e6ac2bf();

        float radius = GetRadius(slice);

        System.Drawing.RectangleF outerBounds = GetOuterBounds(center, radius);
        System.Drawing.RectangleF holeBounds = GetHoleBounds(center, radius);

        float[] values = GetValues(GetSeries());
        // degreesPerUnit scales the values to a full circle; values 1, 1 and 2 give 90, so the
        // sweeps are 90, 90 and 180 degrees.
        float degreesPerUnit = GetDegreesPerUnit(values);

        // The angle from xqx is shifted back by 90 degrees here, and CreatePlacement adds those 90
        // back before computing the offset direction.
        float startAngle = xqx.__n6b86b273ff34fce19d6b804e() - 90;

        for (int index = 0; index < values.Length; index++)
        {

            float sweepAngle = values[index] * degreesPerUnit;

            // Slice data is looked up by the same index as the value, so the point list must have
            // at least as many entries as there are values.
            SliceData sliceData = GetSeries().aovp().qtz(index);

            // A zero or negative explosion yields a LabelPlacement on which no offset is set.
            LabelPlacement placement = CreatePlacement(startAngle, sweepAngle, radius, sliceData.xrm(), slice);

            System.Drawing.RectangleF sliceOuterBounds = placement.ajut(outerBounds);
            System.Drawing.RectangleF sliceHoleBounds = placement.ajut(holeBounds);

            ElementKey shape = CreateSliceShape(sliceOuterBounds, sliceHoleBounds, startAngle, sweepAngle);

            MathHelper2.ahov(shape, sliceData.xrr(), (ChartTheme)chartContext.agcr().nzl(), index);

            chartContext.agcq().iha(shape);

            SliceElement element = SliceElement.aouf(index, GetSeries(), (ChartContext)xqx, chartContext, sliceOuterBounds, sliceHoleBounds, startAngle, sweepAngle);

            __n5feceb66ffc86f38d952786c(element);

            startAngle += sweepAngle;
        }
    }

    /// <summary>
    /// Label texts come from the base class, and each index is paired with the slice data of the
    /// same index, so both lists are expected to line up.
    /// </summary>
    protected override void AddLabelElements(LabelContainer container, ChartContext2 chartContext) {
        string[] labels = LabelRendererBase.__n5feceb66ffc86f38d952786c((ChartContext)xqx, GetSeries());

        for (int index = 0; index < labels.Length; index++)
        {

            LabelElement label = LabelFactory.vmj(index, GetSeries().aovp().qtz(index), container.aotg(), chartContext);

            container.aott(label, labels[index]);
        }
    }

    private System.Drawing.RectangleF GetOuterBounds(System.Drawing.PointF center, float radius) {
        // Square around the center: center (100, 100) and radius 40 give x 60, y 60, width 80 and
        // height 80.
        return new System.Drawing.RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
    }

    private System.Drawing.RectangleF GetHoleBounds(System.Drawing.PointF center, float radius) {
        if (!IsDoughnut())
        {

            // An empty rectangle makes CreateSliceShape draw a wedge rather than a ring segment.
            return System.Drawing.RectangleF.Empty;
        }

        ExplosionSettings settings = (ExplosionSettings)xqx;

        // The hole size is a percentage of the outer radius: radius 80 with adrz() at 50 gives a
        // hole radius of 40.
        float holeRadius = radius * settings.adrz() / 100;

        return new System.Drawing.RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2, holeRadius * 2);
    }

    private float GetRadius(PieSlice slice) {
        float radius = (float)(slice.ajqj());

        // With aovo().xrm() at 25, a radius of 200 becomes 160, so 160 plus a 25% offset reaches
        // the original 200; a value of 0 divides by 1 and leaves the radius unchanged.
        if (GetSeries().aovo().xrm() >= 0)
        {

            radius /= (1 + GetSeries().aovo().xrm() / 100f);
        }

        return radius;
    }

    /// <summary>
    /// Offsets a slice toward its middle angle by explosion percent of the radius, then shortens
    /// the offset so that the slice's extent plus the offset stays within half the plot width and
    /// half the plot height.
    /// </summary>
    private static LabelPlacement CreatePlacement(float startAngle, float sweepAngle, float radius, int explosion, PieSlice slice) {
        if (explosion <= 0)
        {

            return new LabelPlacement();
        }

        float angle = startAngle + 90;

        double midAngle = AngleConverter.aigw(angle + sweepAngle / 2);

        float offset = radius * (explosion / 100f);

        float offsetX = offset * (float)System.Math.Sin(midAngle);
        float offsetY = -offset * (float)System.Math.Cos(midAngle);

        System.Drawing.SizeF extent = GetSliceExtent(angle, sweepAngle, radius);

        System.Drawing.RectangleF plotBounds = slice.__n4fc82b26aecb47d2868c4efb();

        // When the offset pushes past half the plot width, X is cut to the room left beside the
        // extent with its sign kept, and Y is recomputed from the tangent so the direction stays
        // the same; the height check below does the same with the axes swapped.
        if (extent.Width + System.Math.Abs(offsetX) > plotBounds.Width / 2f)
        {

            offsetX = (plotBounds.Width / 2f - extent.Width) * (offsetX < 0 ? -1 : 1);

            offsetY = -offsetX / (float)System.Math.Tan(midAngle);
        }

        if (extent.Height + System.Math.Abs(offsetY) > plotBounds.Height / 2f)
        {

            offsetY = (plotBounds.Height / 2f - extent.Height) * (offsetY < 0 ? -1 : 1);

            offsetX = -offsetY * (float)System.Math.Tan(midAngle);
        }

        LabelPlacement placement = new LabelPlacement();
        placement.ajut(offsetX, offsetY);

        return placement;
    }

    /// <summary>
    /// Measures how far the slice reaches horizontally and vertically, using only the part of its
    /// arc that lies inside the quarter holding its middle angle.
    /// </summary>
    private static System.Drawing.SizeF GetSliceExtent(float startAngle, float sweepAngle, float radius) {
        float endAngle = startAngle + sweepAngle;
        float midAngle = startAngle + sweepAngle / 2f;
        // Whole turns are removed using the middle angle: start 350 and sweep 40 give end 390 and
        // middle 370, so 360 is subtracted, leaving start -10, end 30 and middle 10, and the first
        // branch then raises the start to 0.
        float turns = (float)System.Math.Floor(midAngle / 360f) * 360f;
        startAngle -= turns;
        endAngle -= turns;
        midAngle -= turns;

        if (midAngle >= 0 && midAngle <= 90)
        {

            if (startAngle < 0) startAngle = 0;
            if (endAngle > 90) endAngle = 90;
        }
        else
        {
            if (midAngle > 90 && midAngle <= 180)
            {

                if (startAngle < 90) startAngle = 90;
                if (endAngle > 180) endAngle = 180;
            }
            else
            {
                if (midAngle > 180 && midAngle <= 270)
                {

                    if (startAngle < 180) startAngle = 180;
                    if (endAngle > 270) endAngle = 270;
                }
                else
                {
                    if (midAngle > 270 && midAngle <= 360)
                    {

                        if (startAngle < 270) startAngle = 270;
                        if (endAngle > 360) endAngle = 360;
                    }
                }
            }
        }

        double startRadians = AngleConverter.aigw(startAngle);
        double endRadians = AngleConverter.aigw(endAngle);

        float width = MaxAbs(radius * (float)System.Math.Sin(startRadians), radius * (float)System.Math.Sin(endRadians));
        float height = MaxAbs(radius * (float)System.Math.Cos(startRadians), radius * (float)System.Math.Cos(endRadians));

        return new System.Drawing.SizeF(width, height);
    }

    private static float MaxAbs(float first, float second)
    {

        return (float)System.Math.Max(System.Math.Abs(first), System.Math.Abs(second));
    }

    private static ElementKey CreateSliceShape(System.Drawing.RectangleF outerBounds, System.Drawing.RectangleF holeBounds, float startAngle, float sweepAngle) {
        ElementKey shape = new ElementKey();

        PathBuilder path = new PathBuilder();

        ArcSegment outerArc = new ArcSegment(outerBounds, startAngle, sweepAngle);

        path.npe(outerArc);

        // With a hole, the inner arc runs backward from the end angle, and two lines join it to
        // the outer arc's points.
        if (!holeBounds.IsEmpty)
        {

            ArcSegment innerArc = new ArcSegment(holeBounds, startAngle + sweepAngle, -sweepAngle);

            path.npd(outerArc.alnx(), innerArc.aloe());
            path.npe(innerArc);
            path.npd(innerArc.alnx(), outerArc.aloe());
        }
        else
        {

            // Without a hole, the outer arc's points from alnx, alod and aloe are passed to npg as
            // one point sequence.
            path.npg(new System.Drawing.PointF[]{outerArc.alnx(), outerArc.alod(), outerArc.aloe()});
        }

        path.npe(true);

        shape.iha(path);

        return shape;
    }

    /// <summary>
    /// Each point value is cast to NumericValue, so a non-numeric point makes this throw
    /// InvalidCastException.
    /// </summary>
    private static float[] GetValues(SeriesCollection series) {
        float[] values = new float[series.aovi()];

        for (int index = 0; index < series.aovi(); index++)
        {

            values[index] = (float)((NumericValue)series.aovg().armn(index)).ahpe();
        }

        return values;
    }

    private static float GetDegreesPerUnit(float[] values) {
        float total = 0;

        for (int index = 0; index < values.Length; index++)
        {

            total += values[index];
        }

        // A zero total gives 0 instead of dividing by zero, so every sweep becomes 0.
        return (total == 0f) ? 0f : 360f / total;
    }
}
