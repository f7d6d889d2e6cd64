/*
 * Draws the sectors and labels of a pie or doughnut chart from the model's first series.
 * RenderSeries turns the point values into sweep angles that add up to 360 degrees. For each point
 * it builds an outer bounding square, and for doughnuts an inner one, shifts both by an explosion
 * offset, and emits a closed sector outline and a SectorShape. The start angle advances by each
 * sweep, so the sectors follow one another around the circle. RenderLabels adds one label for each
 * text returned by the base class helper.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class DoughnutSeriesLayout : ChartRendererBase
{
    #region Fields

    /// <summary>
    /// The same context passed to the base constructor, cast to ChartModel. GetInnerRectangle also
    /// casts it to DoughnutOptions.
    /// </summary>
    private ChartModel chartModel;

    #endregion

    #region Constructors

    public DoughnutSeriesLayout(ChartContext context) :
      base(context)
    {
        this.chartModel = (ChartModel)context;
    }

    #endregion

    #region Implementation

    private DataSeries Series
    {
        // Only the first entry of ido() is drawn, and every method here reads this series.
        get { return (DataSeries)this.chartModel.ido()[0]; }
    }

    private bool IsDoughnut
    {
        get { return this.chartModel.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart; }
    }

    internal override void RenderSeries(ChartElement element, ChartPlaneContext context)
    {
        DataPoint path;
        PointF center;
        float radius;
        RectangleF innerRect, outerRect;
        float[] values;
        float scale;
        float value, angle;
        int index;

        path = (DataPoint)element;
        center = path.__ne29c9c180c6279b0b02abd6a();
        radius = this.CorrectRadius(path);
        outerRect = this.GetOuterRectangle(center, radius);
        innerRect = this.GetInnerRectangle(center, radius);

        values = GetValues(this.Series);
        scale = GetAngleScale(values);
        // Sectors start at the model's first angle minus 90 degrees, and GetExplosionTransform
        // adds the 90 back before computing offsets.
        angle = this.chartModel.__n6b86b273ff34fce19d6b804e() - 90;

        // Example: values 1, 1 and 2 total 4, so the scale is 90 and the sweeps are 90, 90 and 180
        // degrees.
        for (index = 0; index < values.Length; index++)
        {
            value = values[index] * scale;
            SeriesPoint format = this.Series.alnt().pub(index);
            // The point's own format.wdi() value shifts only this sector. The same transform moves
            // both rectangles, so the inner and outer edges shift together.
            Matrix3 transform = GetExplosionTransform(angle, value, radius, format.wdi(), path);
            RectangleF outerBBox = transform.ahbz(outerRect);
            RectangleF innerBBox = transform.ahbz(innerRect);

            GraphicsPath2 gp = CreateSectorPath(outerBBox, innerBBox, angle, value);
            AxisMath.afcq(gp, format.wdn(), (RenderOptions2)context.adpj().nma(), index);

            context.adpi().hxz((ContentElement)gp);
            SectorShape shape = SectorShape.almj(index, this.Series, (ChartContext)this.chartModel, context, outerBBox, innerBBox, angle, value);
            this.__n5feceb66ffc86f38d952786c(shape);

            // Each sector starts where the previous one ended.
            angle += value;
        }
    }

    protected override void RenderLabels(LabelElement element, ChartPlaneContext context)
    {
        string[] texts;
        int index;
        ContentStream2 label;

        texts = ChartRendererBase.__n5feceb66ffc86f38d952786c((ChartContext)this.chartModel, this.Series);

        // Label i uses the format of data point i, so texts and points are matched by index.
        for (index = 0; index < texts.Length; index++)
        {
            label = LabelFactory.udh(index, this.Series.alnt().pub(index), element.allk(), context);
            element.allx((ContentElement)label, texts[index]);
        }
    }

    private RectangleF GetOuterRectangle(PointF center, float radius)
    {
        return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
    }

    private RectangleF GetInnerRectangle(PointF center, float radius)
    {
        // An empty rectangle tells CreateSectorPath to draw a pie wedge instead of a ring segment.
        RectangleF answer = RectangleF.Empty;

        if (this.IsDoughnut)
        {
            DoughnutOptions options = (DoughnutOptions)this.chartModel;
            // Example: radius 80 with abol() of 50 gives an inner radius of 40.
            float innerRadius = radius * options.abol() / 100f;
            answer = new RectangleF(center.X - innerRadius, center.Y - innerRadius, innerRadius * 2f, innerRadius * 2f);
        }

        return answer;
    }

    private float CorrectRadius(DataPoint path)
    {
        float radius = path.agxp();

        // Shrinks the radius so that a sector pushed out by the series-level percentage still fits
        // within the original radius; for example, 100 with 25 gives 100 / 1.25 = 80.
        if (this.Series.alns().wdi() >= 0)
        {
            radius /= 1f + this.Series.alns().wdi() / 100f;
        }

        return radius;
    }

    private static Matrix3 GetExplosionTransform(float firstAngle, float angle, float radius, int explosion, DataPoint path)
    {
        float startAngle, distance;
        double middle;
        float offsetX, offsetY;
        SizeF size;
        RectangleF bounds;
        Matrix3 answer;

        // A zero or negative explosion returns a new Matrix3 without the translation step.
        if (explosion <= 0)
        {
            return new Matrix3();
        }

        startAngle = firstAngle + 90f;
        middle = AngleUtil.afun(startAngle + angle / 2f);
        // The offset length is the explosion percentage of the radius (25 on radius 80 gives 20),
        // laid along the sector's bisector with X from the sine and Y from the negated cosine.
        distance = radius * (explosion / 100f);
        offsetX = distance * (float)Math.Sin(middle);
        offsetY = -distance * (float)Math.Cos(middle);
        size = GetSectorSize(startAngle, angle, radius);
        bounds = path.__n4fc82b26aecb47d2868c4efb();

        // If the shifted sector would pass half the bounds width, X is clamped and Y is recomputed
        // from the bisector's tangent, so the offset keeps its direction. The height check below
        // then does the same for Y.
        if (size.Width + Math.Abs(offsetX) > bounds.Width / 2f)
        {
            offsetX = (bounds.Width / 2f - size.Width) * (offsetX < 0f ? -1 : 1);
            offsetY = -offsetX / (float)Math.Tan(middle);
        }

        if (size.Height + Math.Abs(offsetY) > bounds.Height / 2f)
        {
            offsetY = (bounds.Height / 2f - size.Height) * (offsetY < 0f ? -1 : 1);
            offsetX = -offsetY * (float)Math.Tan(middle);
        }

        answer = new Matrix3();
        answer.ahbz(offsetX, offsetY);
        return answer;
    }

    private static SizeF GetSectorSize(float startAngle, float angle, float radius)
    {
        float endAngle, middleAngle;
        double startRadians, endRadians;
        float width, height;

        endAngle = startAngle + angle;
        middleAngle = startAngle + angle / 2f;
        // Removes whole turns from all three angles so the bisector lies in [0, 360); a middle of
        // 370 subtracts 360.
        float turns = (float)Math.Floor(middleAngle / 360f) * 360f;
        startAngle -= turns;
        endAngle -= turns;
        middleAngle -= turns;

        // Clips the arc to the quadrant that holds its bisector; for example, start 80 with sweep
        // 40 has a middle of 100, so the arc becomes 90 to 120.
        if (middleAngle >= 0f && middleAngle <= 90f)
        {
            startAngle = Math.Max(startAngle, 0f);
            endAngle = Math.Min(endAngle, 90f);
        }
        else if (middleAngle > 90f && middleAngle <= 180f)
        {
            startAngle = Math.Max(startAngle, 90f);
            endAngle = Math.Min(endAngle, 180f);
        }
        else if (middleAngle > 180f && middleAngle <= 270f)
        {
            startAngle = Math.Max(startAngle, 180f);
            endAngle = Math.Min(endAngle, 270f);
        }
        else if (middleAngle > 270f && middleAngle <= 360f)
        {
            startAngle = Math.Max(startAngle, 270f);
            endAngle = Math.Min(endAngle, 360f);
        }

        startRadians = AngleUtil.afun(startAngle);
        endRadians = AngleUtil.afun(endAngle);
        // Width and height are the largest horizontal and vertical reach of the clipped arc's two
        // ends.
        width = MaxAbs(radius * (float)Math.Sin(startRadians), radius * (float)Math.Sin(endRadians));
        height = MaxAbs(radius * (float)Math.Cos(startRadians), radius * (float)Math.Cos(endRadians));

        return new SizeF(width, height);
    }

    private static float MaxAbs(float first, float second)
    {
        return Math.Max(Math.Abs(first), Math.Abs(second));
    }

    private static GraphicsPath2 CreateSectorPath(RectangleF outerRect, RectangleF innerRect, float angle, float value)
    {
        GraphicsPath2 answer;
        CurvePath curve;
        ArcSegment2 outerArc, innerArc;

        answer = new GraphicsPath2();
        curve = new CurvePath();
        outerArc = new ArcSegment2(outerRect, angle, value);
        curve.nbr(outerArc);

        // For a ring segment, the inner arc runs backwards from angle + value by -value, and two
        // lines join the arc ends so that a single outline encloses the piece.
        if (!innerRect.IsEmpty)
        {
            innerArc = new ArcSegment2(innerRect, angle + value, -value);
            curve.nbq(outerArc.aipz(), innerArc.aiqg());
            curve.nbr(innerArc);
            curve.nbq(innerArc.aipz(), outerArc.aiqg());
        }
        else
        {
            // For a pie wedge, the outer arc is completed with a polyline through three points
            // taken from that arc.
            curve.nbt(new PointF[] { outerArc.aipz(), outerArc.aiqf(), outerArc.aiqg() });
        }

        curve.nbr(true);
        answer.hxz((ContentElement)curve);
        return answer;
    }

    private static float[] GetValues(DataSeries series)
    {
        float[] values = new float[series.alnm()];

        for (int index = 0; index < series.alnm(); index++)
        {
            values[index] = (float)((NumericValue2)series.alnk().anzw(index)).afcz();
        }

        return values;
    }

    private static float GetAngleScale(float[] values)
    {
        float total = 0f;

        for (int index = 0; index < values.Length; index++)
        {
            total += values[index];
        }

        // Each sweep is its value times this scale, so the sweeps sum to 360 degrees.
        return 360f / total;
    }

    #endregion
}
