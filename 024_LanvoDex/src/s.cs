/*
 * Holds several separate internal classes used in document and chart drawing. PackedRecord packs
 * kind, flags and count into one header value. ItemListSerializer reads ItemRecord entries until
 * the stream ends. PositionedLabel cleans its name with a regex. ClipRegion builds up a GDI+
 * Region step by step. DoughnutChartRenderer turns the first series' values into pie or ring
 * slices that are placed one after another clockwise, with optional explosion.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

/// <summary>
/// The first header value keeps Kind in bits 0–3, Flags in bits 4–15 and Count from bit 16 up;
/// Length follows as a second value.
/// </summary>
internal class PackedRecord : RecordBase
{
    private short flags;
    private long length;
    private int count;
    private short kind;

    internal short Flags
    {
        get { return this.flags; }
        set { this.flags = value; }
    }

    internal long Length
    {
        get { return this.length; }
        set { this.length = value; }
    }

    internal int Count
    {
        get { return this.count; }
        set { this.count = value; }
    }

    internal short Kind
    {
        get { return this.kind; }
        set { this.kind = value; }
    }

    protected override void ReadPayload(BinaryReader reader)
    {
        // Example: header 131155 gives Kind 131155 & 0xf = 3, Flags (131155 >> 4) & 0xfff = 5 and
        // Count 131155 >> 16 = 2.
        long header = BinaryFieldIO.hsj(reader);
        this.Kind = (short)(header & 0xf);
        this.Flags = (short)(header >> 4 & 0xfffL);
        this.Count = (int)(header >> 16);
        this.Length = BinaryFieldIO.hsj(reader);
    }

    protected override void WritePayload(BinaryWriter writer)
    {
        // This mirrors ReadPayload, so values round-trip only while Kind stays within 0–15 and
        // Flags within 0–4095. Kind 3, Flags 5 and Count 2 give 2<<16 | 5<<4 | 3 = 131155.
        long header = (long)this.Count << 16 | (long)this.Flags << 4 | (long)this.Kind;
        BinaryFieldIO.hsi(writer, header);
        BinaryFieldIO.hsi(writer, this.Length);
    }
}


internal class ItemListSerializer : RecordBase
{
    private ArrayList items;

    public ArrayList Items
    {
        get { return this.items; }
    }

    public ItemListSerializer()
    {
        this.items = new ArrayList();
    }

    /// <summary>
    /// Reading stops at the end of the stream or at the first exception. Items added before that
    /// point are kept, and the exception is dropped.
    /// </summary>
    protected override void ReadItems(BinaryReader reader)
    {
        try
        {
            while (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                ItemRecord item = new ItemRecord();
                // The loop relies on this call moving the stream position forward; the
                // end-of-stream test is its only exit apart from an exception.
                item.__n5feceb66ffc86f38d952786c(reader);
                this.Items.Add(item);
            }
        }
        catch (Exception)
        {
        }
    }

    protected override void WriteItems(BinaryWriter writer)
    {
        // Each entry is cast to ItemRecord, so any other object added through the public Items
        // list throws here. Items are written in list order.
        foreach (ItemRecord item in this.Items)
        {
            item.__n353767b239099863e13ca954(writer);
        }
    }
}


internal class PositionedLabel : ChartElement
{
    private PointF position = PointF.Empty;
    private string name;

    public PositionedLabel(PointF position, string name)
    {
        this.position = position;
        // Name has no setter, so the sanitized text fixed here is the only name the label ever
        // holds. A null name makes Regex.Replace throw.
        this.name = Sanitize(name);
    }

    public PointF Position
    {
        get { return this.position; }
        set { this.position = value; }
    }

    public string Name
    {
        get { return this.name; }
    }

    /// <summary>
    /// Compares the already sanitized name, so the prefix test sees the text after Sanitize has
    /// run.
    /// </summary>
    public bool IsDirective
    {
        get { return this.name.StartsWith(PdfNamedAction.b("", 3)); }
    }

    public override void Accept(IVisitor visitor)
    {
        // Double dispatch: the visitor receives the concrete PositionedLabel.
        visitor.__n9400f1b21cb527d7fa3d3eab(this);
    }

    internal static string Sanitize(string value)
    {
        // A new Regex is built on every call. Pattern and replacement both come from
        // PdfNamedAction.b.
        Regex regex = new Regex(PdfNamedAction.b("", 16));
        return regex.Replace(value, PdfNamedAction.b("", 16));
    }
}


/// <summary>
/// A null region means no clip has been set. CurrentRegion then returns null.
/// </summary>
internal class ClipRegion : ShapeBase
{
    private Region region;

    public ClipRegion(RectangleF bounds) : base(bounds) { }

    public void Reset()
    {
        this.region = null;
        this.suc();
    }

    public void Combine(Region other, CombineMode mode)
    {
        // A fresh GDI+ Region covers the infinite plane, so the first Intersect on an empty
        // ClipRegion leaves just the other region's area.
        this.EnsureRegion();
        switch (mode)
        {
            case CombineMode.Replace:
                // Stores the caller's Region object itself rather than a copy, so later changes to
                // it show through here.
                this.region = other;
                break;
            case CombineMode.Intersect:
                this.region.Intersect(other);
                break;
            case CombineMode.Union:
                this.region.Union(other);
                break;
            case CombineMode.Xor:
                this.region.Xor(other);
                break;
            case CombineMode.Exclude:
                this.region.Exclude(other);
                break;
            case CombineMode.Complement:
                this.region.Complement(other);
                break;
            default:
                // Reached only for values outside the CombineMode members listed above.
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4));
        }
        this.suc();
    }

    public void Translate(SizeF offset)
    {
        // An empty offset or a missing region leaves the region alone and skips suc.
        if (offset.IsEmpty)
        {
            return;
        }
        if (this.region == null)
        {
            return;
        }
        this.region.Translate(offset.Width, offset.Height);
        this.suc();
    }

    public ClipRegion Clone()
    {
        // The copy gets its own Region through Region.Clone, so changing one ClipRegion does not
        // affect the other.
        ClipRegion copy = new ClipRegion(this.stz);
        if (this.region != null)
        {
            copy.region = this.region.Clone();
        }
        return copy;
    }

    private void EnsureRegion()
    {
        if (this.region == null)
        {
            this.region = new Region();
        }
    }

    protected override Region CurrentRegion()
    {
        return this.region;
    }
}


internal class ShapeCloner : PointTransformBase
{
    public override GradientColor __n4e07408562bedb8b60ce05c1(GradientColor color)
    {
        PointOffsetCalculator calculator = new PointOffsetCalculator(color);
        calculator.agdn(this.ifr().afkx());
        return new GradientColor(color.ynm(), calculator.agdo());
    }

    protected override PointTransformBase __n4e07408562bedb8b60ce05c1()
    {
        // Returns a new ShapeCloner, so copies made through the base factory keep this override.
        return new ShapeCloner();
    }
}


internal class TextValue : ValueBase
{
    private string text;

    public TextValue() { }

    public TextValue(string text)
    {
        this.text = text;
    }

    public string Text
    {
        get
        {
            // A null string, whether left by the default constructor or set later, is turned into
            // an empty string on first read, so Text never returns null.
            if (this.text == null)
            {
                this.text = string.Empty;
            }
            return this.text;
        }
        set { this.text = value; }
    }

    protected override GradientColor CreateNode(NodeContext context)
    {
        return NodeFactory.alzv(this.Text);
    }

    public override IClonable Copy()
    {
        TextValue copy = new TextValue();
        copy.Text = this.Text;
        // After Text is copied, the copy goes to the base method for the remaining state.
        this.__n3fdba35f04dc8c462986c992(copy);
        return copy;
    }
}


internal class DoughnutChartRenderer : ChartRendererBase
{
    private DoughnutChartModel model;

    public DoughnutChartRenderer(ChartContext context) : base(context)
    {
        // Throws InvalidCastException unless the context is a DoughnutChartModel.
        this.model = (DoughnutChartModel)context;
    }

    private DoughnutSeries Series
    {
        // Only the first series is drawn.
        get { return (DoughnutSeries)this.model.ihd()[0]; }
    }

    private bool IsDoughnut
    {
        get { return this.model.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart; }
    }

    internal override void Layout(LayoutContext layout, ChartContext2 context)
    {
        ChartPoint point = (ChartPoint)layout;
        PointF center = point.__n9f14025af0065b30e47e23eb();
        float radius = this.GetRadius(point);
        RectangleF outer = this.GetOuterBounds(center, radius);
        RectangleF inner = this.GetInnerBounds(center, radius);
        float[] values = GetValues(this.Series);
        float degreesPerUnit = GetDegreesPerUnit(values);
        // The −90 turns the model's angle so that 0 starts a slice at the top, since GDI+ arcs
        // count clockwise from the positive x axis.
        float startAngle = this.model.__n6b86b273ff34fce19d6b804e() - 90;
        for (int i = 0; i < values.Length; i++)
        {
            // Example: values 1, 1 and 2 give 90° per unit and sweeps of 90, 90 and 180. With a
            // model angle of 0 the slices span −90..0, 0..90 and 90..270.
            float sweep = values[i] * degreesPerUnit;
            SeriesPoint dataPoint = this.Series.alxs().qdq(i);
            LabelPlacement offset = GetExplosionOffset(startAngle, sweep, radius, dataPoint.wnd(), point);
            // The same offset moves the outer and inner rectangles, so an exploded ring slice
            // keeps its thickness.
            RectangleF sliceOuter = offset.ahkv(outer);
            RectangleF sliceInner = offset.ahkv(inner);
            SlicePath path = CreateSlicePath(sliceOuter, sliceInner, startAngle, sweep);
            IntervalCalculator.aflh(path, dataPoint.wni(), (ChartStyle)context.aebi().nps(), i);
            context.aebh().ibj(path);
            LabelRenderer label = LabelRenderer.alwi(i, this.Series, this.model, context, sliceOuter, sliceInner, startAngle, sweep);
            this.__n5feceb66ffc86f38d952786c(label);
            startAngle += sweep;
        }
    }

    protected override void RenderLabels(LabelContext labels, ChartContext2 context)
    {
        string[] texts = ChartRendererBase.__n5feceb66ffc86f38d952786c(this.model, this.Series);
        for (int i = 0; i < texts.Length; i++)
        {
            LabelItem item = LabelFactory.umi(i, this.Series.alxs().qdq(i), labels.alvj(), context);
            labels.alvw(item, texts[i]);
        }
    }

    private RectangleF GetOuterBounds(PointF center, float radius)
    {
        return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
    }

    private RectangleF GetInnerBounds(PointF center, float radius)
    {
        RectangleF bounds = RectangleF.Empty;
        // Pie charts keep an empty inner rectangle, and CreateSlicePath then draws a wedge instead
        // of a ring segment.
        if (this.IsDoughnut)
        {
            PieSeriesModel pie = (PieSeriesModel)this.model;
            // The value is read as a percent of the radius: radius 100 and 50 give a hole of
            // radius 50.
            float holeRadius = radius * pie.abzd() / 100f;
            bounds = new RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2f, holeRadius * 2f);
        }
        return bounds;
    }

    private float GetRadius(ChartPoint point)
    {
        float radius = point.ahgl();
        if (this.Series.alxr().wnd() >= 0)
        {
            // Shrinks the radius to leave room for explosion: 120 with 20 gives 120 / 1.2 = 100.
            // Negative values leave it unchanged.
            radius /= 1f + this.Series.alxr().wnd() / 100f;
        }
        return radius;
    }

    private static LabelPlacement GetExplosionOffset(float startAngle, float sweep, float radius, int explosion, ChartPoint point)
    {
        if (explosion <= 0)
        {
            return new LabelPlacement();
        }
        // The +90 undoes the shift made in Layout, so angles count clockwise from the top. Sin
        // then gives the horizontal share and −cos the vertical share, which is negative going up.
        float angle = startAngle + 90f;
        double middle = AngleConverter.agde(angle + sweep / 2f);
        // Example: radius 100, explosion 10 and a bisector at 90° give dx = 10 and dy ≈ 0, a shift
        // to the right.
        float distance = radius * (explosion / 100f);
        float dx = distance * (float)Math.Sin(middle);
        float dy = -distance * (float)Math.Cos(middle);
        SizeF extent = GetSliceExtent(angle, sweep, radius);
        RectangleF bounds = point.__n4fc82b26aecb47d2868c4efb();
        if (extent.Width + Math.Abs(dx) > bounds.Width / 2f)
        {
            // If the shift would push the slice past half the plot width, dx is cut to the space
            // left with its sign kept. dy is then recomputed along the same bisector, because dy =
            // −dx / tan(middle).
            dx = (bounds.Width / 2f - extent.Width) * (dx < 0f ? -1 : 1);
            dy = -dx / (float)Math.Tan(middle);
        }
        if (extent.Height + Math.Abs(dy) > bounds.Height / 2f)
        {
            dy = (bounds.Height / 2f - extent.Height) * (dy < 0f ? -1 : 1);
            dx = -dy * (float)Math.Tan(middle);
        }
        LabelPlacement offset = new LabelPlacement();
        offset.ahkv(dx, dy);
        return offset;
    }

    private static SizeF GetSliceExtent(float startAngle, float sweep, float radius)
    {
        float endAngle = startAngle + sweep;
        float middle = startAngle + sweep / 2f;
        // Removes whole turns so the bisector lies in [0, 360) before its quadrant is chosen.
        float turns = (float)Math.Floor(middle / 360f) * 360f;
        startAngle -= turns;
        endAngle -= turns;
        middle -= turns;
        // Start and end are clamped to the quadrant that holds the bisector, so the extent covers
        // only that quadrant.
        if (middle >= 0f && middle <= 90f)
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
        else if (middle > 90f && middle <= 180f)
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
        else if (middle > 180f && middle <= 270f)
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
        else if (middle > 270f && middle <= 360f)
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
        double startRadians = AngleConverter.agde(startAngle);
        double endRadians = AngleConverter.agde(endAngle);
        // Example: start 30, sweep 40 and radius 100 stay inside the first quadrant. They give
        // width max(50, 93.97) = 93.97 and height max(86.6, 34.2) = 86.6.
        float width = MaxAbs(radius * (float)Math.Sin(startRadians), radius * (float)Math.Sin(endRadians));
        float height = MaxAbs(radius * (float)Math.Cos(startRadians), radius * (float)Math.Cos(endRadians));
        return new SizeF(width, height);
    }

    private static float MaxAbs(float first, float second)
    {
        return Math.Max(Math.Abs(first), Math.Abs(second));
    }

    private static SlicePath CreateSlicePath(RectangleF outer, RectangleF inner, float startAngle, float sweep)
    {
        SlicePath path = new SlicePath();
        PathBuilder builder = new PathBuilder();
        ArcSegment outerArc = new ArcSegment(outer, startAngle, sweep);
        builder.nfl(outerArc);
        if (!inner.IsEmpty)
        {
            // The inner arc runs back from startAngle + sweep to startAngle, so outer arc, link,
            // inner arc and link trace the ring segment in one direction.
            ArcSegment innerArc = new ArcSegment(inner, startAngle + sweep, -sweep);
            builder.nfk(outerArc.aizv(), innerArc.ajac());
            builder.nfl(innerArc);
            builder.nfk(innerArc.aizv(), outerArc.ajac());
        }
        else
        {
            builder.nfn(new PointF[] { outerArc.aizv(), outerArc.ajab(), outerArc.ajac() });
        }
        builder.nfl(true);
        path.ibj(builder);
        return path;
    }

    private static float[] GetValues(DoughnutSeries series)
    {
        float[] values = new float[series.alxl()];
        for (int i = 0; i < series.alxl(); i++)
        {
            values[i] = (float)((ValueItem)series.alxj().aojy(i)).aflq();
        }
        return values;
    }

    private static float GetDegreesPerUnit(float[] values)
    {
        float total = 0f;
        for (int i = 0; i < values.Length; i++)
        {
            total += values[i];
        }
        // A zero total gives every slice a sweep of 0 instead of an infinite one.
        return (total == 0f) ? 0f : 360f / total;
    }
}
