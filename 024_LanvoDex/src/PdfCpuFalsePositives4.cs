/*
 * Reads and writes binary records, draws a labeled chart point, keeps a clip region, adjusts
 * colors and renders pie or doughnut slices. PackedRecord and EntryList fill their fields from a
 * BinaryReader and write them back through a BinaryWriter. ClipRegion keeps a lazily created GDI+
 * Region that Combine, Offset and Clone work on. ScaleTransform2 and SizeTransform multiply color
 * values by the factor from fyh().ysn(). DoughnutSeriesRenderer turns the first series' values
 * into slice angles, computes each slice's explosion offset and outline, styles it, adds it to the
 * area, then builds its label.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

/// <summary>
/// Stores kind in the low 4 bits, tier in the next 12 bits and slot from bit 16 up of one long,
/// followed by offset as a second long. For example, kind 3, tier 5 and slot 2 pack to 131072 + 80
/// + 3 = 131155, and ReadFields recovers 3, 5 and 2.
/// </summary>
internal class PackedRecord : SerializableRecord {
    short tier;
    internal short GetTier() {
        return tier;
    }
    internal void SetTier(short value) {
        tier = value;
    }
    long offset;
    internal long GetOffset() {
        return offset;
    }
    internal void SetOffset(long value) {
        offset = value;
    }
    int slot;
    internal int GetSlot() {
        return slot;
    }
    internal void SetSlot(int value) {
        slot = value;
    }
    short kind;
    internal short GetKind() {
        return kind;
    }
    internal void SetKind(short value) {
        kind = value;
    }
    /// <summary>
    /// The field order must match WriteFields: the packed long first, then the offset.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader reader) {
        long packed = BinaryHelper.fny(reader);
        SetKind((short)(packed & 15));
        // Shifting by 4 and masking with 4095 keeps the 12 tier bits. In the example, 131155 >> 4
        // is 8197, and 8197 & 4095 gives 5.
        SetTier((short)((packed >> 4) & 4095));
        SetSlot((int)(packed >> 16));
        SetOffset(BinaryHelper.fny(reader));
    }
    protected override void WriteFields(System.IO.BinaryWriter writer) {
        long packed;
        // Values survive ReadFields unchanged only when kind fits in 0–15 and tier in 0–4095,
        // because the read side masks them to those widths.
        packed = (GetSlot() << 16) | (GetTier() << 4) | GetKind();
        BinaryHelper.fnx(writer, packed);
        BinaryHelper.fnx(writer, GetOffset());
    }
}

internal class EntryList : SerializableRecord {
    System.Collections.ArrayList items;
    public System.Collections.ArrayList GetItems() { return items; }
    public EntryList() { items = new System.Collections.ArrayList(); }
    /// <summary>
    /// Reads items until the stream ends. An exception thrown while reading an item ends the loop
    /// silently: that item is dropped and the earlier items are kept.
    /// </summary>
    protected override void ReadItems(BinaryReader reader) {
        while (true) {
            try {
                // No count is stored, so reaching the stream length is the normal end of the list.
                if (reader.BaseStream.Position == reader.BaseStream.Length) { break; }
                ListItem item = new ListItem();
                item.__n19581e27de7ced00ff1ce50b(reader);
                GetItems().Add(item);
            }
            catch (System.Exception) {
                break;
            }
        }
    }
    /// <summary>
    /// Writes the items in list order with no count prefix, which is why ReadItems stops at the end
    /// of the stream.
    /// </summary>
    protected override void WriteItems(BinaryWriter writer) {
        foreach (ListItem item in GetItems())
            item.__n19581e27de7ced00ff1ce50b(writer);
    }
}


internal class LabeledPoint : Element
{
    /// <summary>
    /// The label is normalized once here. It must not be null, because Regex.Replace throws
    /// ArgumentNullException for null input.
    /// </summary>
    public LabeledPoint(System.Drawing.PointF position, string label)	: base()	
    {
        this.position = System.Drawing.PointF.Empty;
        this.position = position;
        this.label = Normalize(label);
    }

    private PointF position;
    public PointF GetPosition()
    {
        return position;
    }

    public void SetPosition(System.Drawing.PointF value)
    {
        position = value;
    }

    private string label;
    public string GetLabel()
    {
        return label;
    }

    /// <summary>
    /// Compares the label's start with the string returned by PdfNamedAction.b for argument 4.
    /// </summary>
    public bool IsPrefixed()
    {
        return label.StartsWith(PdfNamedAction.b("", 4));
    }

    /// <summary>
    /// Uses double dispatch: the visitor receives this element through its overload.
    /// </summary>
    public override void Accept(IVisitor visitor)
    {
        visitor.__n5feceb66ffc86f38d952786c(this);
    }

    /// <summary>
    /// Builds a new Regex on each call. The pattern and the replacement both come from
    /// PdfNamedAction.b with argument 16.
    /// </summary>
    internal static string Normalize(string text)
    {
        Regex regex = new Regex(PdfNamedAction.b("", 16));
        return regex.Replace(text, PdfNamedAction.b("", 16));
    }
}


internal class ClipRegion : GeometryBase
{
    /// <summary>
    /// Null means no region has been set. GetRegion then returns null, and Offset does nothing.
    /// </summary>
    private System.Drawing.Region region;

    public ClipRegion(RectangleF bounds)
        : base(bounds)
    {
    }

    public void Reset() 
	{
			region = null;
			nvp();
	}

    /// <summary>
    /// EnsureRegion runs first, so the modes other than Replace act on a new, infinite GDI+ Region
    /// when none existed. Replace stores the given object itself, so later changes made through
    /// that reference affect this clip as well.
    /// </summary>
    public void Combine(System.Drawing.Region other, System.Drawing.Drawing2D.CombineMode combineMode)
    {
        EnsureRegion();
        switch (combineMode)
        {
            case System.Drawing.Drawing2D.CombineMode.Replace:
                region = other;
                break;
            case System.Drawing.Drawing2D.CombineMode.Complement:
                region.Complement(other);
                break;
            case System.Drawing.Drawing2D.CombineMode.Exclude:
                region.Exclude(other);
                break;
            case System.Drawing.Drawing2D.CombineMode.Intersect:
                region.Intersect(other);
                break;
            case System.Drawing.Drawing2D.CombineMode.Union:
                region.Union(other);
                break;
            case System.Drawing.Drawing2D.CombineMode.Xor:
                region.Xor(other);
                break;
            default:
                // Reached for values outside the CombineMode enumeration.
                throw new ArgumentOutOfRangeException("combineMode");
        }
        nvp();
    }

    /// <summary>
    /// Skips both the translation and the nvp call when the offset is empty or no region exists.
    /// </summary>
    public void Offset(SizeF offset)
    {
        if (!offset.IsEmpty && region != null)
        {
            region.Translate(offset.Width, offset.Height);
            nvp();
        }
    }

    /// <summary>
    /// The copy gets the inherited nvm value as its bounds. Region.Clone gives the copy its own
    /// region, so later Combine or Offset calls on one object do not change the other.
    /// </summary>
    public ClipRegion Clone()
    {
        ClipRegion copy;
        copy = new ClipRegion(nvm);
        if (region != null)
        {
            copy.region = region.Clone();
        }
        return copy;
    }

    private void EnsureRegion()
    {
        if (region == null)
        {
            region = new System.Drawing.Region();
        }
    }

    protected override System.Drawing.Region GetRegion()
    {
        return region;
    }
}


internal class ScaleTransform2 : TransformBase
{
    public ScaleTransform2()
        : base()
    {
    }
    
    public ScaleTransform2(ScaleOptions options)
        : base()
    
    {
        fyi(options);
    }
    
    /// <summary>
    /// The value from spk is passed through unchanged; only the three values named red, green and
    /// blue are scaled.
    /// </summary>
    public override ArgbColor __n5feceb66ffc86f38d952786c(ArgbColor color)
    {
        int red = ScaleComponent(color.spl());
        int green = ScaleComponent(color.spm());
        int blue = ScaleComponent(color.spn());
        return new ArgbColor(color.spk(), red, green, blue);
    }
    
    /// <summary>
    /// Converts the component with NumericHelper.mol, multiplies it by fyh().ysn(), passes the
    /// product to AngleMath.zga with the bounds 0 and 1, and converts the result back with mol.
    /// </summary>
    private int ScaleComponent(int component)
    {
        double value = NumericHelper.mol(component);
        value = value * fyh().ysn();
        return NumericHelper.mol(AngleMath.zga(value, 0, 1));
    }
    
    /// <summary>
    /// Returns a new instance built without options.
    /// </summary>
    protected override TransformBase __n5feceb66ffc86f38d952786c()
    {
        return new ScaleTransform2();
    }
}

internal class SizeTransform : TransformBase
{
    public override ArgbColor __n5feceb66ffc86f38d952786c(ArgbColor color)
    {
        ColorAdjuster adjuster = new ColorAdjuster(color);
        // Multiplies the adjuster's zgg value by the same factor fyh().ysn() that ScaleTransform2
        // uses, then rebuilds the color from zgi.
        adjuster.zgg(adjuster.zgg() * fyh().ysn());
        return new ArgbColor(color.spk(), adjuster.zgi());
    }
    
    protected override TransformBase __n5feceb66ffc86f38d952786c()
    {
        return new SizeTransform();
    }
}

internal class DoughnutSeriesRenderer : ChartRendererBase
{
    public DoughnutSeriesRenderer(ChartModel2 model)
        : base(model)
    {
        // The model must also be a ChartGroup; otherwise this cast throws InvalidCastException.
        chartGroup = (ChartGroup)model;
    }
    
    ChartGroup chartGroup;
    
    /// <summary>
    /// Only the series at index 0 is drawn and labeled.
    /// </summary>
    ChartSeries FirstSeries { get { return (ChartSeries)chartGroup.fzt()[0]; } }
    
    bool IsDoughnut { get { return chartGroup.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart; } }
    
    /// <summary>
    /// Each value becomes a sweep of value × 360 / total. For values 1, 1 and 2, the scale is 90
    /// and the sweeps are 90, 90 and 180 degrees, each starting where the previous slice ended.
    /// </summary>
    internal override void Render(ChartModel model, ChartArea area)
    {
        ChartPoint point = (ChartPoint)model;
        
        System.Drawing.PointF center = point.__n2c624232cdd221771294dfbb();
        
        float radius = GetRadius(point);
        
        System.Drawing.RectangleF outerBounds = GetOuterBounds(center, radius);
        System.Drawing.RectangleF innerBounds = GetInnerBounds(center, radius);
        
        float[] values = GetValues(FirstSeries);
        float scale = GetAngleScale(values);
        
        // Subtracting 90 makes an angle measured from the top count from the positive x-axis.
        // GetExplosionOffset adds the 90 back before taking sine and cosine.
        float startAngle = chartGroup.__n6b86b273ff34fce19d6b804e() - 90;
        
        for (int index = 0; index < values.Length; index++)
        {
            float sweep = values[index] * scale;
            
            SliceFormat format = FirstSeries.aehq().mje(index);
            
            // Both the outer and the inner rectangles are moved by the same offset, so the hole
            // stays aligned with its slice.
            OffsetVector offset = GetExplosionOffset(startAngle, sweep, radius, format.rap(), point);
            
            System.Drawing.RectangleF outer = offset.aall(outerBounds);
            System.Drawing.RectangleF inner = offset.aall(innerBounds);
            
            ArcShape slice = CreateSlice(outer, inner, startAngle, sweep);
            
            SliceStyler.ysx(slice, format.rau(), (ChartStyle)area.xjt().kjm(), index);
            area.xjs().fue(slice);
            
            SliceLabel label = SliceLabel.aegg(index, FirstSeries, (ChartModel2)chartGroup, area, outer, inner, startAngle, sweep);
            __n5feceb66ffc86f38d952786c(label);
            
            startAngle = startAngle + sweep;
        }
    }
    
    protected override void RenderLabels(LabelCollector collector, ChartArea area)
    {
        string[] labels = ChartRendererBase.__n5feceb66ffc86f38d952786c((ChartModel2)chartGroup, FirstSeries);
        
        for (int index = 0; index < labels.Length; index++)
        {
            ShapeBuilder marker = LabelFactory.pfh(index, FirstSeries.aehq().mje(index), collector.aefh(), area);
            collector.aefu(marker, labels[index]);
        }
    }
    
    private System.Drawing.RectangleF GetOuterBounds(System.Drawing.PointF center, float radius)
    {
        return new System.Drawing.RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
    }
    
    /// <summary>
    /// Returns an empty rectangle when the chart is not a doughnut, which makes CreateSlice draw a
    /// solid wedge. Otherwise vps() is the hole size as a percentage of the radius: radius 100 and
    /// vps 50 give a 100×100 rectangle around the center.
    /// </summary>
    private System.Drawing.RectangleF GetInnerBounds(System.Drawing.PointF center, float radius)
    {
        System.Drawing.RectangleF bounds;
        bounds = System.Drawing.RectangleF.Empty;
        if (this.IsDoughnut)
        {
            DoughnutSettings settings = (DoughnutSettings)chartGroup;
            float holeRadius = radius * settings.vps() / 100f;
            bounds = new System.Drawing.RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2, holeRadius * 2);
        }
        return bounds;
    }
    
    /// <summary>
    /// Shrinks the radius by the series' rap() percentage so exploded slices still fit: 100 with
    /// rap 25 gives 100 / 1.25 = 80. A value of 0 leaves the radius unchanged.
    /// </summary>
    private float GetRadius(ChartPoint point)
    {
        float radius = point.aahb();
        if (FirstSeries.aehp().rap() >= 0)
        {
            radius /= 1f + FirstSeries.aehp().rap() / 100f;
        }
        return radius;
    }
    
    /// <summary>
    /// Moves the slice along the bisector of its angle by explosion percent of the radius. With
    /// explosion 20, radius 100 and a 90° slice starting at the top, the bisector is at 45°, so dx
    /// ≈ 14.14 and dy ≈ −14.14 (up and to the right).
    /// </summary>
    private static OffsetVector GetExplosionOffset(float startAngle, float sweep, float radius, int explosion, ChartPoint point)
    {
        if (explosion > 0)
        {
            float angle = startAngle + 90;
            double middle = AngleMath.zfy(angle + sweep / 2f);
            float distance = radius * (explosion / 100f);
            float dx = distance * (float)Math.Sin(middle);
            float dy = -distance * (float)Math.Cos(middle);
            System.Drawing.SizeF extent = GetSliceExtent(angle, sweep, radius);
            System.Drawing.RectangleF plotArea = point.__ne7f6c011776e8db7cd330b54();
            // When the slice's extent plus the offset would pass half the plot width, dx is
            // clamped to the space that remains. dy is then recomputed from the tangent so the
            // offset stays on the bisector. The height check below works the same way.
            if (extent.Width + Math.Abs(dx) > plotArea.Width / 2f)
            {
                dx = (plotArea.Width / 2f - extent.Width) * (dx < 0 ? -1 : 1);
                dy = -dx / (float)Math.Tan(middle);
            }
            if (extent.Height + Math.Abs(dy) > plotArea.Height / 2f)
            {
                dy = (plotArea.Height / 2f - extent.Height) * (dy < 0 ? -1 : 1);
                dx = -dy * (float)Math.Tan(middle);
            }
            OffsetVector offset = new OffsetVector();
            offset.aall(dx, dy);
            return offset;
        }
        else
        {
            return new OffsetVector();
        }
    }
    
    /// <summary>
    /// Moves the angles into the 0–360 range using the middle angle, clamps start and end to the
    /// quadrant that holds the middle, and returns the larger absolute sine and cosine times the
    /// radius. For start 30 and sweep 90, the middle is 75, so end is clamped to 90: width = radius
    /// and height ≈ 0.866 × radius.
    /// </summary>
    private static System.Drawing.SizeF GetSliceExtent(float startAngle, float sweep, float radius)
    {
        float endAngle = startAngle + sweep;
        float middleAngle = startAngle + sweep / 2f;
        float turns = (float)Math.Floor(middleAngle / 360f) * 360f;
        startAngle -= turns;
        endAngle -= turns;
        middleAngle -= turns;
        if (middleAngle > 90 && middleAngle <= 180)
        {
            if (startAngle < 90)
                startAngle = 90;
            if (endAngle > 180)
                endAngle = 180;
        }
        else if (middleAngle > 180 && middleAngle <= 270)
        {
            if (startAngle < 180)
                startAngle = 180;
            if (endAngle > 270)
                endAngle = 270;
        }
        else if (middleAngle > 270 && middleAngle <= 360)
        {
            if (startAngle < 270)
                startAngle = 270;
            if (endAngle > 360)
                endAngle = 360;
        }
        else if (middleAngle >= 0 && middleAngle <= 90)
        {
            if (startAngle < 0)
                startAngle = 0;
            if (endAngle > 90)
                endAngle = 90;
        }
        double startRadians = AngleMath.zfy(startAngle);
        double endRadians = AngleMath.zfy(endAngle);
        float width = MaxAbs(radius * (float)Math.Sin(startRadians), radius * (float)Math.Sin(endRadians));
        float height = MaxAbs(radius * (float)Math.Cos(startRadians), radius * (float)Math.Cos(endRadians));
        return new System.Drawing.SizeF(width, height);
    }
    
    private static float MaxAbs(float first, float second)
    {
        return Math.Max(Math.Abs(first), Math.Abs(second));
    }
    
    /// <summary>
    /// With a hole, the outline runs along the outer arc, has a line to the inner arc, runs back
    /// along the inner arc, and has a line to the outer arc's start. Without a hole, it joins three
    /// points of the outer arc as a polyline.
    /// </summary>
    private static ArcShape CreateSlice(System.Drawing.RectangleF outer, System.Drawing.RectangleF inner, float startAngle, float sweep)
    {
        ArcShape shape = new ArcShape();
        ArcPath path = new ArcPath();
        
        ArcGeometry outerArc = new ArcGeometry(outer, startAngle, sweep);
        
        path.jzd(outerArc);
        if (!inner.IsEmpty)
        {
            // The inner arc starts at the end angle with a negative sweep, so the outline is
            // traced in one continuous direction.
            ArcGeometry innerArc = new ArcGeometry(inner, startAngle + sweep, -sweep);
            path.jzc(outerArc.abvu(), innerArc.abwb());
            path.jzd(innerArc);
            path.jzc(innerArc.abvu(), outerArc.abwb());
        }
        else
        {
            path.jzf(new System.Drawing.PointF[]
				{outerArc.abvu(), outerArc.abwa(), outerArc.abwb()});
        }
        path.jzd(true);
        shape.fue(path);
        
        return shape;
    }
    
    private static float[] GetValues(ChartSeries series)
    {
        float[] values = new float[series.aehj()];
        for (int index = 0; index < series.aehj(); index++)
        {
            // Each value must be a NumericValue; any other type throws InvalidCastException here.
            values[index] = (float)((NumericValue)series.aehh().agnf(index)).ytg();
        }
        return values;
    }

    private static float GetAngleScale(float[] values)
    {
        float total = 0;
        for (int index = 0; index < values.Length; index++)
        {
            total = total + values[index];
        }
        // A zero total gives a scale of 0, so every sweep is 0 and no division by zero happens.
        return (total == 0f) ? 0f : 360f / total;
    }
}
