/*
 * Holds several internal types. A text token and a bounds rectangle measure and compare layout
 * geometry. A page object table reads a header, an index and one header, trailer and optional
 * stream per entry from an input stream, then recomputes every offset before writing them back in
 * a fixed block order. A named-value evaluator and a letter-sequence formatter turn names and
 * integers into values and labels. The remaining classes are CSS property types, each with a
 * default factory and, for richness, range-checked number parsing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering;

/// <summary>
/// Token whose text is the stored string and whose layout is produced by measuring the whole token
/// through the context's layout engine, replacing any earlier layout.
/// </summary>
internal class TextTokenElement : TextTokenBase
{
    public TextTokenElement(TextFormat format, string text, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType tokenType)
        : base(format, text, tokenType)
    {
    }

    protected override string GetText()
    {
        return text;
    }

    protected override void UpdateLayout()
    {
        layout = GetContext().GetLayoutEngine().Measure(this);
    }

}
/// <summary>
/// RectangleF wrapper used for containment and overlap tests; both constructors set anchorIndex to
/// -1.
/// </summary>
internal class BoundsRectangle : ChartDrawingElement
{
    internal RectangleF Bounds2;
    internal int anchorIndex;

    #region Constructor

    internal BoundsRectangle(float x, float y, float width, float height)
        : base()
    {            
        anchorIndex = -1;
        Bounds2.X = x;
        Bounds2.Y = y;
        Bounds2.Width = width;
        Bounds2.Height = height;
    }

    internal BoundsRectangle(RectangleF rec)
        : base()
    {            
        anchorIndex = -1;
        Bounds2 = rec;
    }

    #endregion
    /// <summary>
    /// True only when this rectangle lies wholly inside the given one, shared edges included;
    /// (2,2,3,3) is inside (0,0,10,10), but not the reverse.
    /// </summary>
    public bool Contains(BoundsRectangle rtec)
    {
        RectangleF srec = rtec.Bounds2;
        if (Bounds2.X >= srec.X && Bounds2.Right <= srec.Right && Bounds2.Y >= srec.Y && Bounds2.Bottom <= srec.Bottom)
        {
            return true;
        }            
        return false;
    }

    /// <summary>
    /// Tiles cells the size of sre from sre's origin, j columns and i rows, and counts those
    /// overlapping Bounds2 by more than one unit each way. Bounds (0,0,10,10) with cell (0,0,4,4)
    /// gives columns at x 0, 4, 8 and rows at y 0, 4, 8 that overlap, so 9.
    /// </summary>
    public int CountIntersectingCells(BoundsRectangle sre)
    {
        RectangleF srec = sre.Bounds2;
        int num = 0;
        int i = 0, j = 0;
        for (; j < Bounds2.Width / srec.Width + 2; j++)
        {
            i = 0;
            for (; i < Bounds2.Height / srec.Height + 2; i++)
            {
                RectangleF modify = new RectangleF
                {
                    X = srec.X + srec.Width * j,
                    Y = srec.Y + srec.Height * i,
                    Width = srec.Width,
                    Height = srec.Height
                };

                if (Overlaps(modify, Bounds2))
                {
                    num++;
                }
                // Stops once a cell starts both right of and below Bounds2; in the 4-unit example
                // this happens at j=3, i=3 (x=12, y=12) and returns 9.
                if (modify.Left > Bounds2.Right && modify.Top > Bounds2.Bottom)
                {
                    return num;
                }
            }
        }

        return 1;
    }

    /// <summary>
    /// Intersect leaves rec empty when the rectangles are disjoint, and the strict &gt; 1 check
    /// also rejects touching edges and slivers one unit wide or less.
    /// </summary>
    private static bool Overlaps(RectangleF rect1, RectangleF rect2)
    {
        RectangleF rec = new RectangleF(rect1.Location, rect1.Size);
        rec.Intersect(rect2);
        SizeF size = rec.Size;
        if (size.Width > 1 && size.Height > 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same more-than-one-unit rule as Overlaps, between sre and this rectangle.
    /// </summary>
    public bool Intersects(BoundsRectangle sre)
    {
        RectangleF rec = new RectangleF(sre.Bounds2.Location, sre.Bounds2.Size);
        rec.Intersect(Bounds2);
        SizeF size = rec.Size;
        if (size.Width > 1 && size.Height > 1)
        {
            return true;
        }
        return false;
    }

    public override void ApplyVisitor(ElementVisitor2 visitor)
    {
    }

}




/// <summary>
/// Headers, Trailers and Streams are parallel arrays indexed by entry; Streams[i] is null when that
/// entry has no stream.
/// </summary>
internal class PageObjectTable : LayoutBlockBase
{
    private HeaderSource[] Headers;
    private IndexTable Index;
    private SizeCalculator[] Streams;
    private HeaderSource[] Trailers;

    public PageObjectTable(InputStream input, CacheContext cache, SizeCalculator leadSize, HeaderSource header, SizeCalculator firstSize, SizeCalculator secondSize, SizeCalculator indexSize, ObjectTable2 objects)
        : base(cache, leadSize, header, firstSize, secondSize, indexSize, objects)
    {
        SizeCalculator table;
        int i;
        HeaderSource entry, trailer;

        // Both the index offset and the table offset must be non-zero; either being zero throws
        // before anything is read.
        if (header.GetIndexOffset() != 0)
        {
            if (header.GetTableOffset() != 0)
            {
                // The index is read first, with its count taken from indexSize, then the table
                // block that lists the entries.
                input.Seek(header.GetIndexOffset());            
                this.Index = IndexTable.Read(input, indexSize.GetCount());
                input.Seek(header.GetTableOffset());            
                table = input.ReadBlock();

                this.Headers = new HeaderSource[table.GetCount()];
                this.Trailers = new HeaderSource[table.GetCount()];
                this.Streams = new SizeCalculator[table.GetCount()];

                for (i = 0; i < table.GetCount(); i++)
                {
                    entry = HeaderParser.Parse(table.GetItem(i));
                    this.Headers[i] = entry;
                    // Each entry must point at its data; a zero data offset aborts the whole
                    // constructor.
                    if (entry.GetDataOffset() == 0)
                    {
                        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("䜏㘑捔㈖㤘挚愜됞", 9));
                    }

                    input.Seek(entry.GetDataOffset());
                    // The trailer occupies the entry's stated length starting at its data offset.
                    trailer = HeaderParser.Parse(input.ReadBytes(entry.GetLength()));
                    this.Trailers[i] = trailer;

                    if (trailer.GetStreamOffset() != 0)
                    {
                        // The trailer's stream offset is relative to the entry's data offset, so
                        // the stream sits at data offset plus stream offset.
                        input.Seek(entry.GetDataOffset() + trailer.GetStreamOffset());
                        this.Streams[i] = input.ReadBlock();
                    }
                    else
                    {
                        this.Streams[i] = null;
                    }
                }
            }
            else
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("䜏㘑捔㈖㤘挚愜됞", 9));
            }
        }
        else
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("䜏㘑捔㈖㤘挚愜됞", 9));
        }
    }

    /// <summary>
    /// Order matters: headers must be reset and prepared before ComputeOffsets reads their sizes,
    /// and offsets must be set before WriteContent emits them.
    /// </summary>
    public override void Write(ByteWriter writer)
    {
        PrepareHeaders();
        ComputeOffsets();
        WriteContent(writer);
    }

    private void PrepareHeaders()
    {
        this.mainHeader.Prepare();
        this.mainHeader.ClearHeaderSize();
        if (optionalBlock == null)
        {
            // Main header offsets are reset only when there is no optional block; otherwise
            // ComputeOffsets sets its header size.
            this.mainHeader.ResetOffsets();
        }
        for (int j = 0; j < this.Headers.Length; j++)
        {
            this.Headers[j].ResetOffsets();
            this.Headers[j].Prepare();
            // ComputeOffsets only sets a stream offset for entries that have a stream, so the
            // others are cleared here.
            if (this.Streams[j] == null)
            {
                this.Trailers[j].ClearOffset();
            }
        }
    }

    private void ComputeOffsets()
    {
        int headerSize = this.mainHeader.GetSize();
        int headerTableSize = SizeCalculator.Measure(1, headerSize);
        // x is the byte position after the lead, first, header table, second and third blocks; the
        // header table's size comes from SizeCalculator.Measure over one item of the main header's
        // size.
        int x = leadBlock.GetSize() + firstBlock.GetSize() + headerTableSize + secondBlock.GetSize() + thirdBlock.GetSize();
        int optionalSize = 0;
        if (optionalBlock != null)
        {
            this.mainHeader.SetHeaderSize(x);
            optionalSize = optionalBlock.GetSize();
        }

        // With an optional block, the header size records x and the position moves past the
        // optional block as well.
        this.mainHeader.SetPosition(x + optionalSize);
        this.mainHeader.SetTableOffset(this.mainHeader.GetIndexOffset() + this.Index.GetSize());
        this.mainHeader.SetLength(this.mainHeader.GetPosition() + objectBlock.GetSize());

        int total = 0;
        for (int j = 0; j < this.Headers.Length; j++)
        {
            total += this.Headers[j].GetSize();
        }

        // y is the size SizeCalculator.Measure gives for the header count and their summed sizes,
        // and entry data starts right after it.
        int y = SizeCalculator.Measure(this.Headers.Length, total);
        int l = this.mainHeader.GetTableOffset() + y;
        // Entries are laid out back to back: table offset 100 and y 20 put entry 0 at 120; a
        // 30-byte trailer with a 50-byte stream gives stream offset 30 and puts entry 1 at 200.
        for (int j = 0; j < this.Headers.Length; j++)
        {
            this.Headers[j].SetOffset(l);

            int length = this.Trailers[j].GetSize();
            this.Headers[j].SetSize(length);

            int streamLength = 0;
            if (this.Streams[j] != null)
            {
                // The stream directly follows its trailer, so its offset equals the trailer
                // length.
                this.Trailers[j].SetStreamOffset(length);
                streamLength = this.Streams[j].GetSize();
            }

            l += length + streamLength;
        }
    }

    private void WriteContent(ByteWriter writer)
    {
        // Blocks are written in the order the offsets were computed; moving any write would shift
        // the data away from the offsets stored in the headers.
        LayoutItem item = new LayoutItem(writer);
        leadBlock.Write(item);
        firstBlock.Write(item);
        this.WriteBody(item);
        secondBlock.Write(item);
        thirdBlock.Write(item);

        if (optionalBlock != null)
        {
            optionalBlock.Write(item);
        }

        this.Index.Write(item);
        objectBlock.Write(item);

        this.WriteHeaderKeys(item);

        // Each trailer is followed immediately by its stream, if any, matching the back-to-back
        // layout from ComputeOffsets.
        for (int i = 0; i < this.Trailers.Length; i++)
        {
            this.Trailers[i].Write(writer);
            if (this.Streams[i] != null)
            {
                this.Streams[i].Write(item);
            }
        }


    }

    /// <summary>
    /// Collects each header's key in entry order and writes them as one SizeCalculator block.
    /// </summary>
    private void WriteHeaderKeys(LayoutItem item)
    {
        ArrayList list = new ArrayList();
        int i;
        for (i = 0; i < this.Headers.Length; i++)
        {
            list.Add(this.Headers[i].GetKey());
        }
        SizeCalculator intArray = new SizeCalculator(list);
        intArray.Write(item);
    }


}
/// <summary>
/// Looks up a value by name; the name is upper-cased once, using the current culture, in the
/// constructor.
/// </summary>
internal class NamedValueEvaluator : NumericBase
{
    private string UpperCaseName;

    public NamedValueEvaluator(string name)
    {
        this.UpperCaseName = name.ToUpper();
    }

    /// <summary>
    /// Compares case-sensitively against the upper-cased name, so a value stored under a lower-case
    /// name never matches; the first match wins and NaN means none was found.
    /// </summary>
    protected internal override double Evaluate(RenderContext2 context)
    {
        foreach (NamedValue namedValue in context.GetNamedValues())
        {
            if (namedValue.GetName().Equals(this.UpperCaseName))
            {
                return namedValue.GetValue();
            }
        }
        return double.NaN;
    }

    public override string GetName()
    {
        return this.UpperCaseName;
    }
}
internal class LetterSequenceFormatter : LineList
{
    public LetterSequenceFormatter(ConverterContext context)
        : base(context)
    {
    }

    /// <summary>
    /// Bijective numbering over the context's letters: with 26 letters, 26 gives only letter 25 and
    /// 28 gives letter 0 followed by letter 1.
    /// </summary>
    public override string Format(int i)
    {
        // Zero and negative numbers have no letter form and go to the fallback formatter.
        if (i <= 0)
        {
            return this.GetContext().GetFallbackFormatter().FormatValue(i);
        }
        StringBuilder stringBuilder = new StringBuilder();
        int num = this.GetContext().GetLetters().Count;
        while (i > 0)
        {
            // Decrementing before each division gives no zero digit, so after the last letter the
            // sequence grows to two letters instead of wrapping.
            i--;
            int num2 = i % num;
            stringBuilder.Insert(0, this.GetContext().GetLetters()[num2]);
            i /= num;
        }
        return stringBuilder.ToString();
    }
}
/// <summary>
/// Enum-valued CSS property for table layout, built from parsed component values or a direct enum
/// value.
/// </summary>
internal class TableLayoutProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.TableLayout>
{
    internal TableLayoutProperty(ComponentValue2 value, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TableLayout, value, values)
    {
    }

    internal TableLayoutProperty(LanvoDex.General.Paper.Css.Model.TableLayout v) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TableLayout, v)
    {
    }

    private TableLayoutProperty()
    {
    }


    /// <summary>
    /// Supplies a fresh instance of this property type through the private parameterless
    /// constructor.
    /// </summary>
    protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.TableLayout>> CreateInstance()
    {
        return new TableLayoutProperty();
    }

    /// <summary>
    /// Factory for the Auto value.
    /// </summary>
    public static TableLayoutProperty Auto()
    {
        return new TableLayoutProperty(LanvoDex.General.Paper.Css.Model.TableLayout.Auto);
    }


}
internal class SpeakNumeralProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.SpeakNumeral>
{
    internal SpeakNumeralProperty(ComponentValue2 value, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.SpeakNumeral, value, values)
    {
    }

    internal SpeakNumeralProperty(LanvoDex.General.Paper.Css.Model.SpeakNumeral v) : base(LanvoDex.General.Paper.Css.Model.PropertyType.SpeakNumeral, v)
    {
    }

    private SpeakNumeralProperty()
    {
    }


    protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.SpeakNumeral>> CreateInstance()
    {
        return new SpeakNumeralProperty();
    }

    public static SpeakNumeralProperty Continuous()
    {
        // Factory for the Continuous value.
        return new SpeakNumeralProperty(LanvoDex.General.Paper.Css.Model.SpeakNumeral.Continuous);
    }
}
internal class RotationPointProperty : CssProperty<RotationPointValue>
{
    internal RotationPointProperty(ComponentValue2 value, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RotationPoint, value, values)
    {
    }

    private RotationPointProperty()
    {
    }

    internal RotationPointProperty(RotationPointValue v) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RotationPoint, v)
    {
    }

    /// <summary>
    /// The whole component list is handed to RotationPointValue for parsing.
    /// </summary>
    internal override RotationPointValue ParseValue(IList<ComponentValue2> values)
    {
        return new RotationPointValue(values);
    }

    protected override CssProperty<RotationPointValue> CreateInstance()
    {
        return new RotationPointProperty();
    }

    public static RotationPointProperty Default()
    {
        // Default built from RotationPointValue.GetDefault.
        return new RotationPointProperty(RotationPointValue.GetDefault());
    }
}
internal class RichnessProperty : CssProperty<ColumnWidthValue>
{
    internal RichnessProperty(ComponentValue2 value, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Richness, value, values)
    {
    }

    internal RichnessProperty(ColumnWidthValue v) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Richness, v)
    {
    }

    private RichnessProperty()
    {
    }


    /// <summary>
    /// Accepts only the current token, as a unitless number from 0 to 100 inclusive: 50 passes,
    /// while 150, -1 or a number with any unit throws CssParseException on that token.
    /// </summary>
    internal override ColumnWidthValue ParseValue(IList<ComponentValue2> values)
    {
        CssTokenReader reader = new CssTokenReader(this.GetPropertyName(), values);
        CssAngle number;
        if (new NumberParser(true).TryParse(reader.GetCurrent(), out number))
        {
            if (number.GetUnitType() == LanvoDex.General.Paper.Css.Model.CssUnitType.Number)
            {
                if (number.GetValue() < 0f)
                {
                    throw new CssParseException(reader.GetCurrent());
                }
                if (number.GetValue() > 100f)
                {
                    throw new CssParseException(reader.GetCurrent());
                }
            }
            else
            {
                throw new CssParseException(reader.GetCurrent());
            }
        }
        else
        {
            throw new CssParseException(reader.GetCurrent());
        }
        return new ColumnWidthValue(reader.GetCurrent(), number);
    }

    protected override CssProperty<ColumnWidthValue> CreateInstance()
    {
        return new RichnessProperty();
    }

    public static RichnessProperty Default()
    {
        // Default is the unitless number 50, with an empty component value as its source token.
        RichnessProperty property = new RichnessProperty(new ColumnWidthValue(ComponentValue2.Empty(), new CssAngle(50f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
        return property;
    }

}
