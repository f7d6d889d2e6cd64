/*
 * Holds several small types that plug into shared base classes: two record types that read and
 * write themselves through BinaryReader/BinaryWriter, a point element with a path-like label, a
 * clip region built from GDI+ Region operations, two color filters, a text run, and a pie/doughnut
 * chart renderer. In the renderer, Render computes one radius and one pair of bounding rectangles,
 * then walks the series values. It turns each value into a sweep angle, offsets the slice for
 * explosion, builds its outline path and hands it on before advancing the start angle. Rendering
 * therefore depends on the values being read in series order.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

namespace LanvoDex
{
    internal class PackedEntry : RecordBase
    {
        private short slot;
        private long payload;
        private int index;
        private short kind;

        internal short Slot
        {
            get { return slot; }
            set { slot = value; }
        }

        internal long Payload
        {
            get { return payload; }
            set { payload = value; }
        }

        internal int Index
        {
            get { return index; }
            set { index = value; }
        }

        internal short Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        /// <summary>
        /// Bits 0–3 of the header hold Kind (0–15), bits 4–15 hold Slot (0–4095) and bits 16 and up
        /// hold Index. For example, header 0x12345 gives Kind 5, Slot 0x234 (564) and Index 1.
        /// </summary>
        protected override void ReadFrom(BinaryReader reader)
        {
            long header = StreamHelper.fgf(reader);
            Kind = (short)(header & 15);
            Slot = (short)(header >> 4 & 4095);
            Index = (int)(header >> 16);
            Payload = StreamHelper.fgf(reader);
        }

        /// <summary>
        /// Packs the fields back in the same layout ReadFrom decodes. A round trip keeps values
        /// only when Kind fits in 4 bits and Slot fits in 12, because the read masks each field.
        /// </summary>
        protected override void WriteTo(BinaryWriter writer)
        {
            long header = Index << 16 | Slot << 4 | Kind;
            StreamHelper.fge(writer, header);
            StreamHelper.fge(writer, Payload);
        }
    }

    internal class RecordList : RecordBase
    {
        private ArrayList items;

        public ArrayList Items
        {
            get { return items; }
        }

        public RecordList()
        {
            items = new ArrayList();
        }

        /// <summary>
        /// Reads RecordItem entries until the stream position reaches its length. Any exception
        /// stops the loop silently, so Items keeps whatever was fully added before the failure.
        /// </summary>
        protected override void ReadItems(BinaryReader reader)
        {
            try
            {
                while (true)
                {
                    if (reader.BaseStream.Position == reader.BaseStream.Length)
                    {
                        break;
                    }
                    var item = new RecordItem();
                    item.__n19581e27de7ced00ff1ce50b(reader);
                    Items.Add(item);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the items in list order, which is the order ReadItems will restore. Every entry
        /// must be a RecordItem, or the foreach cast throws.
        /// </summary>
        protected override void WriteItems(BinaryWriter writer)
        {
            foreach (RecordItem item in Items)
            {
                item.__n19581e27de7ced00ff1ce50b(writer);
            }
        }
    }

    internal class LabeledPoint : DrawingElement
    {
        private PointF location = PointF.Empty;
        private string label;

        public LabeledPoint(PointF location, string label)
        {
            this.location = location;
            // The label is stored only in normalized form, so Label never returns the raw
            // backslashes passed in.
            this.label = NormalizeText(label);
        }

        public PointF Location
        {
            get { return location; }
            set { location = value; }
        }

        public string Label
        {
            get { return label; }
        }

        public bool HasLabelPrefix
        {
            get { return label.StartsWith("image\\"); }
        }

        public override void Accept(ElementVisitor visitor)
        {
            visitor.__n5feceb66ffc86f38d952786c(this);
        }

        /// <summary>
        /// The pattern matches a single backslash, so every backslash becomes a forward slash, e.g.
        /// "a\b\c" becomes "a/b/c". A null text makes Regex.Replace throw ArgumentNullException.
        /// </summary>
        internal static string NormalizeText(string text)
        {
            var regex = new Regex("\\\\");
            return regex.Replace(text, "/");
        }
    }

    internal class ClipRegion : RegionBase
    {
        /// <summary>
        /// Stays null until a Combine call or a clone creates it. While it is null, Translate does
        /// nothing.
        /// </summary>
        private Region region;

        public ClipRegion(RectangleF bounds) : base(bounds)
        {
        }

        /// <summary>
        /// Drops the region and then calls nlr, the same call made after every change in this
        /// class.
        /// </summary>
        public void ResetRegion()
        {
            region = null;
            nlr();
        }

        /// <summary>
        /// A parameterless GDI+ Region is infinite, so the first Intersect or Union on a fresh
        /// region acts on an unbounded area. Replace stores the caller's Region reference itself
        /// rather than a copy, so later changes through either reference affect both.
        /// </summary>
        public void Combine(Region other, System.Drawing.Drawing2D.CombineMode mode)
        {
            EnsureRegion();
            switch (mode)
            {
                case System.Drawing.Drawing2D.CombineMode.Replace:
                    region = other;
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
                case System.Drawing.Drawing2D.CombineMode.Exclude:
                    region.Exclude(other);
                    break;
                case System.Drawing.Drawing2D.CombineMode.Complement:
                    region.Complement(other);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("A_1");
            }
            nlr();
        }

        /// <summary>
        /// An empty offset returns early, and nlr is called only when an existing region is
        /// actually moved.
        /// </summary>
        public void Translate(SizeF offset)
        {
            if (offset.IsEmpty)
            {
                return;
            }
            if (region != null)
            {
                region.Translate(offset.Width, offset.Height);
                nlr();
            }
        }

        /// <summary>
        /// The copy is built from the same nlo bounds. The region is cloned through Region.Clone,
        /// so changes to the copy's region do not reach this one.
        /// </summary>
        public ClipRegion Clone()
        {
            ClipRegion copy = new ClipRegion(nlo);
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
                region = new Region();
            }
        }

        protected override Region GetRegion()
        {
            return region;
        }
    }

    internal class ColorScaleFilter : ColorFilterBase
    {
        public ColorScaleFilter()
        {
        }

        public ColorScaleFilter(FilterSettings settings)
        {
            fqo(settings);
        }

        public override ArgbColor __n5feceb66ffc86f38d952786c(ArgbColor color)
        {
            int red = ScaleChannel(color.sbh());
            int green = ScaleChannel(color.sbj());
            int blue = ScaleChannel(color.sbk());
            // The first constructor argument comes unchanged from the input, so only the three
            // scaled channels differ.
            return new ArgbColor(color.sbg(), red, green, blue);
        }

        /// <summary>
        /// The channel goes through MathHelper.mes, is multiplied by fqn().yam(), and is passed to
        /// GeometryMath.ynz with bounds 0.0 and 1.0. The result goes through MathHelper.mes again
        /// to give the returned int.
        /// </summary>
        private int ScaleChannel(int channel)
        {
            double value = MathHelper.mes(channel);
            value *= fqn().yam();
            return MathHelper.mes(GeometryMath.ynz(value, 0.0, 1.0));
        }

        protected override ColorFilterBase __n5feceb66ffc86f38d952786c()
        {
            return new ColorScaleFilter();
        }
    }

    internal class ColorBrightnessFilter : ColorFilterBase
    {
        public override ArgbColor __n5feceb66ffc86f38d952786c(ArgbColor color)
        {
            var components = new ColorComponents(color);
            // Only the component read and written through yof is multiplied by the factor. The
            // color is then rebuilt from yoh, with the first component kept from the input.
            components.yof(components.yof() * fqn().yam());
            return new ArgbColor(color.sbg(), components.yoh());
        }

        protected override ColorFilterBase __n5feceb66ffc86f38d952786c()
        {
            return new ColorBrightnessFilter();
        }
    }

    internal class TextRun : TextBase
    {
        private string text;

        public TextRun()
        {
        }

        public TextRun(string text)
        {
            this.text = text;
        }

        public string Text
        {
            // A null text is replaced by string.Empty on first read, so this getter never returns
            // null, even after Text is set to null.
            get
            {
                if (text == null)
                {
                    text = string.Empty;
                }
                return text;
            }
            set
            {
                text = value;
            }
        }

        protected override ArgbColor CreateStyle(PaintContext context)
        {
            return StyleFactory.adqd(Text);
        }

        /// <summary>
        /// Copies the text first, then passes the copy to the base-class method with the same name
        /// so it can carry over the remaining state.
        /// </summary>
        public override ElementBase2 Clone()
        {
            var copy = new TextRun();
            copy.Text = Text;
            __n5feceb66ffc86f38d952786c((TextBase)copy);
            return copy;
        }
    }

    internal class DoughnutChartRenderer : ChartRendererBase
    {
        private readonly ChartModel chart;

        public DoughnutChartRenderer(ChartHost host) : base(host)
        {
            chart = (ChartModel)(object)host;
        }

        private ChartSeries Series
        {
            // Only the first entry of frz() is used, so the renderer always draws a single series.
            get { return (ChartSeries)chart.frz()[0]; }
        }

        private bool IsDoughnut
        {
            get { return chart.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart; }
        }

        internal override void Render(GraphicsContext graphics, PaintContext2 context)
        {
            var area = (DataPoint2)(object)graphics;
            PointF center = area.__n2c624232cdd221771294dfbb();
            float radius = GetRadius(area);
            RectangleF outerBounds = GetOuterBounds(center, radius);
            RectangleF innerBounds = GetInnerBounds(center, radius);
            float[] values = GetValues(Series);
            float degreesPerUnit = GetDegreesPerUnit(values);
            // The 90 is subtracted here. GetExplosionOffset adds it back and measures from the
            // top, with sin giving x and negative cos giving y.
            float startAngle = chart.__n6b86b273ff34fce19d6b804e() - 90;
            for (int i = 0; i < values.Length; i++)
            {
                // Sweeps add up to 360 degrees over all values. For values {1, 1, 2}, the factor
                // is 90, so the sweeps are 90, 90 and 180.
                float sweepAngle = values[i] * degreesPerUnit;
                var point = Series.adoa().lzi(i);
                // Each point's own qnb value sets its explosion. The same offset shifts both the
                // outer and inner rectangles so the ring segment moves as one piece.
                PointOffset offset = GetExplosionOffset(startAngle, sweepAngle, radius, point.qnb(), area);
                RectangleF outer = offset.ztk(outerBounds);
                RectangleF inner = offset.ztk(innerBounds);
                var slice = CreateSlice(outer, inner, startAngle, sweepAngle);
                ShapeStyler.yaw(slice, point.qng(), (FillSource)context.wrx().kas(), i);
                context.wrw().fmk((DrawingElement)slice);
                var shape = BarShape.admq(i, Series, (ChartHost)chart, context, outer, inner, startAngle, sweepAngle);
                __n5feceb66ffc86f38d952786c(shape);
                startAngle += sweepAngle;
            }
        }

        protected override void RenderLabels(ChartLayer layer, PaintContext2 context)
        {
            // One label element is built per returned string, with the point fetched by the same
            // index.
            string[] labels = ChartRendererBase.__n5feceb66ffc86f38d952786c((ChartHost)chart, Series);
            for (int i = 0; i < labels.Length; i++)
            {
                LabelElement label = LabelBuilder.ovi(i, Series.adoa().lzi(i), layer.adlr(), context);
                layer.adme((DrawingElement)label, labels[i]);
            }
        }

        private RectangleF GetOuterBounds(PointF center, float radius)
        {
            return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
        }

        /// <summary>
        /// The inner radius is a percentage of the outer one. For example, radius 100 with vbe() =
        /// 50 gives a 100×100 rectangle centered on the pie. A non-doughnut chart gets
        /// RectangleF.Empty, which makes CreateSlice draw a full wedge.
        /// </summary>
        private RectangleF GetInnerBounds(PointF center, float radius)
        {
            if (IsDoughnut)
            {
                var settings = (SeriesSettings)(object)chart;
                float innerRadius = radius * settings.vbe() / 100f;
                return new RectangleF(center.X - innerRadius, center.Y - innerRadius, innerRadius * 2f, innerRadius * 2f);
            }
            return RectangleF.Empty;
        }

        /// <summary>
        /// The radius is divided by (1 + explosion/100) so that exploded slices can fit. For
        /// example, zpa() = 120 with explosion 20 gives 100, and an explosion of 0 leaves the
        /// radius unchanged.
        /// </summary>
        private float GetRadius(DataPoint2 area)
        {
            float radius = area.zpa();
            if (Series.adnz().qnb() >= 0)
            {
                radius /= 1f + Series.adnz().qnb() / 100f;
            }
            return radius;
        }

        /// <summary>
        /// The offset runs along the slice's middle angle at distance radius × explosion/100. For
        /// example, radius 100 with explosion 25 moves the slice 25 units. If the slice extent plus
        /// the shift would pass half the area's width or height, that component is clamped. The
        /// other component is then recomputed through tan so the direction stays along the middle
        /// angle.
        /// </summary>
        private static PointOffset GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, DataPoint2 area)
        {
            var offset = new PointOffset();
            if (explosion <= 0)
            {
                return offset;
            }
            float angle = startAngle + 90f;
            double middle = GeometryMath.ynx(angle + sweepAngle / 2f);
            float distance = radius * (explosion / 100f);
            float dx = distance * (float)Math.Sin(middle);
            float dy = -distance * (float)Math.Cos(middle);
            SizeF extent = GetSliceExtent(angle, sweepAngle, radius);
            RectangleF bounds = area.__ne7f6c011776e8db7cd330b54();
            if (extent.Width + Math.Abs(dx) > bounds.Width / 2f)
            {
                dx = (bounds.Width / 2f - extent.Width) * ((dx < 0f) ? -1 : 1);
                dy = -dx / (float)Math.Tan(middle);
            }
            if (extent.Height + Math.Abs(dy) > bounds.Height / 2f)
            {
                dy = (bounds.Height / 2f - extent.Height) * ((dy < 0f) ? -1 : 1);
                dx = -dy * (float)Math.Tan(middle);
            }
            offset.ztk(dx, dy);
            return offset;
        }

        /// <summary>
        /// Whole turns are removed so the middle angle falls in [0, 360). Start and end are clamped
        /// to the quadrant containing the middle, and the largest |sin| and |cos| of the clamped
        /// ends, times the radius, give the extent. For example, start 30 and sweep 120 give middle
        /// 90 and end clamped to 90. That yields width = radius and height ≈ 0.866 × radius.
        /// </summary>
        private static SizeF GetSliceExtent(float startAngle, float sweepAngle, float radius)
        {
            float endAngle = startAngle + sweepAngle;
            float middleAngle = startAngle + sweepAngle / 2f;
            float turns = (float)Math.Floor(middleAngle / 360f) * 360f;
            startAngle -= turns;
            endAngle -= turns;
            middleAngle -= turns;
            if (middleAngle >= 0f && middleAngle <= 90f)
            {
                startAngle = (startAngle < 0f) ? 0f : startAngle;
                endAngle = (endAngle > 90f) ? 90f : endAngle;
            }
            else if (middleAngle > 90f && middleAngle <= 180f)
            {
                startAngle = (startAngle < 90f) ? 90f : startAngle;
                endAngle = (endAngle > 180f) ? 180f : endAngle;
            }
            else if (middleAngle > 180f && middleAngle <= 270f)
            {
                startAngle = (startAngle < 180f) ? 180f : startAngle;
                endAngle = (endAngle > 270f) ? 270f : endAngle;
            }
            else if (middleAngle > 270f && middleAngle <= 360f)
            {
                startAngle = (startAngle < 270f) ? 270f : startAngle;
                endAngle = (endAngle > 360f) ? 360f : endAngle;
            }
            double start = GeometryMath.ynx(startAngle);
            double end = GeometryMath.ynx(endAngle);
            float width = MaxAbs(radius * (float)Math.Sin(start), radius * (float)Math.Sin(end));
            float height = MaxAbs(radius * (float)Math.Cos(start), radius * (float)Math.Cos(end));
            return new SizeF(width, height);
        }

        private static float MaxAbs(float first, float second)
        {
            return Math.Max(Math.Abs(first), Math.Abs(second));
        }

        /// <summary>
        /// The outer arc runs forward. A doughnut then draws a line to the inner arc's start and
        /// runs the inner arc backward with a negative sweep, so the outline continues around the
        /// ring. A line back to the outer arc's start completes it. Without an inner rectangle,
        /// three points are added instead: the outer arc's end, outerArc.abdr() and the outer arc's
        /// start.
        /// </summary>
        private static PieSlice CreateSlice(RectangleF outer, RectangleF inner, float startAngle, float sweepAngle)
        {
            var slice = new PieSlice();
            var path = new GraphicsPathBuilder();
            var outerArc = new ArcSegment(outer, startAngle, sweepAngle);
            path.jqk(outerArc);
            if (!inner.IsEmpty)
            {
                var innerArc = new ArcSegment(inner, startAngle + sweepAngle, -sweepAngle);
                path.jqj(outerArc.abdl(), innerArc.abds());
                path.jqk(innerArc);
                path.jqj(innerArc.abdl(), outerArc.abds());
            }
            else
            {
                path.jqm(new[]
                {
                    outerArc.abdl(),
                    outerArc.abdr(),
                    outerArc.abds()
                });
            }
            path.jqk(true);
            slice.fmk(path);
            return slice;
        }

        /// <summary>
        /// Values are read by index from 0 to adnt() - 1, so slice i matches point lzi(i) and label
        /// i.
        /// </summary>
        private static float[] GetValues(ChartSeries series)
        {
            var values = new float[series.adnt()];
            for (int i = 0; i < series.adnt(); i++)
            {
                values[i] = (float)((DataValue)(object)series.adnr().afsv(i)).ybf();
            }
            return values;
        }

        /// <summary>
        /// The result makes the values sum to 360 degrees. A zero total returns 0 instead of
        /// dividing, so every slice gets a zero sweep.
        /// </summary>
        private static float GetDegreesPerUnit(float[] values)
        {
            var total = 0f;
            for (int i = 0; i < values.Length; i++)
            {
                total += values[i];
            }
            return (total == 0f) ? 0f : 360f / total;
        }
    }
}
