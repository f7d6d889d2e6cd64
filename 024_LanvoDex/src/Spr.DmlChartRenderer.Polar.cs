/*
 * Lays out and draws a polar chart plane in which category values become angles and series values
 * become distance from the centre. ValueToPoint, the spokes, the grid rings, the labels and the
 * margin measurement all use PolarToCartesian. PolarToCartesian scales both values by their plane
 * ranges and takes the end point of an arc that starts at -90 degrees. MeasureMargins first widens
 * the paint margins so the category labels around the circle fit. AdjustMargins then centres the
 * circle when the labels need less room than the plot leaves.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartRenderer : ChartElementRenderer
{
    internal PolarChartRenderer(AxisPair axes, SeriesLayout layout, RectangleF bounds, bool categoryFirst)
        : base(axes.Category, axes.Value, layout, bounds, categoryFirst)
    {
        Initialize();
    }

    public override DmlChartPlaneType ChartType { get { return DmlChartPlaneType.Polar; } }

    internal float PlaneRadis
    {
        // The radius is half the smaller of Width and Height, so the circle fits the plane; for
        // example, 300 by 200 gives 100.
        get { return (Width > Height) ? Height / 2 : Width / 2; }
    }

    private float RadisStep
    {
        // This is the pixel distance between adjacent value-axis items; five items on a radius of
        // 100 give 25.
        get { return PlaneRadis / (AxSeries.Plane.Items.Length - 1); }
    }

    private int RadisExpoent
    {
        get { return AxisMath.Exponent(RadisStep, AxSeries.NumberFormat, context); }
    }

    private float _K2
    {
        // This is pixels per value unit; a radius of 100 over a value range of 50 gives 2.
        get { return PlaneRadis / AxSeries.Plane.Range; }
    }

    private float _Angle
    {
        // This is degrees per category unit; a category range of 4 gives 90 degrees.
        get { return 360f / AxCat.Plane.Range; }
    }

    public override PointF ValueToPoint(float x, float y)
    {
        // When categoryFirst is set, x is the angle coordinate and y the radius; otherwise the two
        // are swapped.
        float angle = categoryFirst ? x : y;
        float radius = categoryFirst ? y : x;
        return PolarToCartesian(angle, radius);
    }

    private PointF PolarToCartesian(float angle, float radius)
    {
        // Both coordinates are made relative to their plane minimums, so the minimum value sits at
        // the centre and the minimum category sits at the arc start.
        angle -= AxCat.Plane.Minimum;
        radius -= AxSeries.Plane.Minimum;
        // A zero radius returns the centre directly instead of building an empty arc box.
        if (AngleMath.IsZero(radius))
            return GetCenter();
        float degrees = angle * _Angle;
        float length = radius * _K2;
        PointF center = GetCenter();
        // This is a square of side twice the length around the centre, so the arc end point lies
        // at that length from the centre.
        RectangleF box = new RectangleF(center.X - length, center.Y - length, length * 2f, length * 2f);
        ArcSegment arc = new ArcSegment(box, -90d, degrees);
        return arc.EndPoint;
    }

    public override PointF GetCenter()
    {
        return new PointF(PaintX + (Width / 2f), PaintY + (Height / 2f));
    }

    protected override AxisLine BuildCatGridLinesPath()
    {
        PointF originPoint = GetCenter();
        AxisLine path = new AxisLine();
        context.Move(path);
        ChartItem[] cats = AxCat.Plane.Items;

        for (int i = 0; i < cats.Length; i++)
        {
            ChartItem cat = cats[i];
            // Each spoke runs from the centre to the maximum value at that category's angle, and
            // the category's label goes at its outer end.
            PointF top = PolarToCartesian(cat.Value, AxSeries.Plane.Maximum);
            DrawLine(originPoint, top, AxSeries.Style);
            DrawLabel(cat, false);
        }
        context.Pop();
        return path;
    }

    protected override AxisLine BuildValLabelsPath()
    {
        AxisLine path = new AxisLine();
        context.Move(path);
        for (int i = 0; i < AxSeries.Plane.Items.Length; i++)
        {
            // Only every RadisExpoent-th value item gets a label; a result of 2 labels items 0, 2,
            // 4 and so on.
            if (i % RadisExpoent == 0)
                DrawLabel(AxSeries.Plane.Items[i], true);
        }
        context.Pop();
        return path;
    }

    protected override void RenderLabel(ChartItem item, bool isValue)
    {
        AxisData axis = isValue ? AxSeries : AxCat;
        // Value labels sit along the spoke at the maximum category, while category labels sit on
        // the outer circle at their own angle.
        float angle = isValue ? AxCat.Plane.Maximum : item.Value;
        float radius = isValue ? item.Value : AxSeries.Plane.Maximum;
        PointF anchor = PolarToCartesian(angle, radius);
        PointF location = anchor;
        TextLabel label = item.CreateLabel(context.Graphics, axis.NumberFormat, axis.Style, context);
        if (isValue)
        {
            // Value labels are placed to the left of their point, vertically centred on it.
            location = new PointF(anchor.X - (label.Bounds.Width + AxSeries.LabelOffset), anchor.Y - label.Bounds.Height / 2f);
        }
        else
        {
            float degrees = (item.Value - AxCat.Plane.Minimum) * _Angle;
            // Category labels are placed by angle: above at 0, right between 0 and 180, below at
            // 180, and left between 180 and 360; any other angle keeps the label at the anchor.
            if (degrees == 0f)
                location = new PointF(anchor.X - label.Bounds.Width / 2f, anchor.Y - (label.Bounds.Height + AxCat.LabelOffset));
            else if (degrees > 0f && degrees < 180f)
                location = new PointF(anchor.X + AxCat.LabelOffset, anchor.Y - label.Bounds.Height / 2f);
            else if (degrees == 180f)
                location = new PointF(anchor.X - label.Bounds.Width / 2f, anchor.Y + AxCat.LabelOffset);
            else if (degrees > 180f && degrees < 360f)
                location = new PointF(anchor.X - label.Bounds.Width - AxCat.LabelOffset, anchor.Y - label.Bounds.Height / 2f);
        }
        label.Shape.Transform.Translate(location.X, location.Y);
        context.Canvas.Add((Drawable)label.Shape);
    }

    #region 辅助渲染
    /// <summary>辅助渲染</summary>
    protected override void RenderHelper()
    {
    }
    #endregion

    protected override void RenderGridLines()
    {
        // Minor rings are drawn before major ones, so the major rings are added after them.
        if (AxSeries.MinorGridLines != null)
            RenderGridCircles(false);
        if (AxSeries.MajorGridLines != null)
            RenderGridCircles(true);
    }

    private void RenderGridCircles(bool major)
    {
        ChartItem[] vals = major ? AxSeries.Plane.Items : AxSeries.Plane.MinorItems;
        LabelBlock lines = major ? AxSeries.MajorGridLines : AxSeries.MinorGridLines;
        for (int i = 0; i < vals.Length; i++)
        {
            ChartItem val = vals[i];
            // Each ring is a polygon through every category angle at that value, so six categories
            // give hexagonal rings.
            PointF[] points = new PointF[AxCat.Plane.Items.Length];
            for (int j = 0; j < AxCat.Plane.Items.Length; j++)
            {
                ChartItem cat = AxCat.Plane.Items[j];
                points[j] = PolarToCartesian(cat.Value, val.Value);
            }
            DrawGridPolygon(points, lines, major);
        }
    }

    protected override void MeasureMargins()
    {
        // The top margin reserves one category label height plus its offset, for the label at the
        // top of the circle.
        float top = AxCat.LabelHeight + AxCat.LabelOffset;
        PaintY = top;
        ChartItem[] cats = AxCat.Plane.Items;
        for (int i = 0; i < cats.Length; i++)
        {
            ChartItem cat = cats[i];
            float degrees = (cat.Value - AxCat.Plane.Minimum) * _Angle;
            double radians = AngleMath.ToRadians(degrees);
            TextLabel label = cat.CreateLabel(context.Graphics, AxCat.NumberFormat, AxCat.Style, context);
            float width = label.Bounds.Width + AxCat.LabelOffset;
            if (degrees == 0f || degrees == 180f)
            {
                // A label at 0 or 180 degrees is centred horizontally, so it needs margin only
                // where half its width exceeds the radius.
                PaintX = Math.Max(PaintX, width / 2f - PlaneRadis);
                PaintRight = Math.Max(PaintRight, width / 2f - PlaneRadis);
            }
            // The horizontal room beside the circle at this angle is the radius minus its sine
            // part. Any label width beyond that room grows the right margin below 180 degrees and
            // the left margin above it. For example, with a radius of 100 at 90 degrees there is
            // no room, so a label 40 wide needs 40.
            float overflow = width - (PlaneRadis - (float)Math.Abs(Math.Sin(radians)) * PlaneRadis);
            if (degrees > 0f && degrees < 180f)
                PaintRight = Math.Max(PaintRight, overflow);
            else if (degrees > 180f && degrees < 360f)
                PaintX = Math.Max(PaintX, overflow);
            // The needed bottom margin equals the top allowance at 180 degrees and shrinks by up
            // to the diameter as the angle nears 0.
            float bottom = top - (PlaneRadis + (float)Math.Cos(radians) * PlaneRadis);
            PaintBottom = Math.Max(PaintBottom, bottom);
        }
        AdjustMargins();
    }

    private void AdjustMargins()
    {
        // A negative radius resets all four margins before the centring below.
        if (PlaneRadis < 0f)
        {
            PaintX = 0f;
            PaintRight = 0f;
            PaintY = 0f;
            PaintBottom = 0f;
        }
        // This is the spare space on each side if the circle were centred in the plot bounds; when
        // both margins on an axis need less, both take this value.
        float horizontal = (plotBounds.Width - PlaneRadis * 2f) / 2f;
        float vertical = (plotBounds.Height - PlaneRadis * 2f) / 2f;
        if (PaintX < horizontal && PaintRight < horizontal)
        {
            PaintX = horizontal;
            PaintRight = horizontal;
        }
        if (PaintY < vertical && PaintBottom < vertical)
        {
            PaintY = vertical;
            PaintBottom = vertical;
        }
    }
}
