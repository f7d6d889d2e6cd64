/*
 * Supplies small pieces of a document renderer and its XMP metadata layer. Two ColorFilter
 * subclasses rewrite an ArgbColor using the filter's Parameter value. Two ColorBase subclasses
 * produce a color, one by resolving a theme color through the PaintContext and one by parsing its
 * own text. ElementList2 keeps layout elements in lines, moves later text blocks onto the baseline
 * of the first one, and gives flat indexed access across all lines. The XMP classes expose typed
 * properties and arrays, read and written through the base lookups GetSimpleProperty, GetArray and
 * GetStructure with keys produced by PdfNamedAction.DecodeString.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using LanvoDex.Xmp;

internal class ColorOffsetTransform : ColorFilter
{
    /// <summary>
    /// Keeps alpha, red and green and adds the rounded value of 255 × parameter to blue; with a
    /// parameter of 0.2 and blue 100, the result has blue 151.
    /// </summary>
    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(color.Alpha(), color.Red(), color.Green(), color.Blue() + NumberHelper.Round(255d * Parameter().Value()));
    }

    /// <summary>
    /// Gives the base class a new, empty instance of this filter type.
    /// </summary>
    protected override ColorFilter CreateInstance()
    {
        return new ColorOffsetTransform();
    }
}

internal partial class ThemeColorFill : ColorBase
{
    public ThemeColor ThemeColor
    {
        get { return themeColor; }
        set { themeColor = value; }
    }

    /// <summary>
    /// Looks the theme color up in the context at paint time, so the same fill gives a different
    /// ArgbColor under a different theme, then lets the resolved color paint itself with no copy
    /// source.
    /// </summary>
    protected override ArgbColor Paint(PaintContext context)
    {
        Color color = context.ResolveThemeColor(ThemeColor);
        return color.Paint(context, (Copyable)null);
    }

    public override Color Clone()
    {
        ThemeColorFill clone = new ThemeColorFill();
        clone.ThemeColor = ThemeColor;
        // ThemeColor is copied first, and CopyPropertiesTo then carries over the state held by the
        // base class.
        CopyPropertiesTo(clone);
        return clone;
    }
}

internal class SpaceSpanLayout : SpanLayout
{
    public override BasicLayoutSpanType SpanType
    {
        get { return BasicLayoutSpanType.Space; }
    }
}

internal class PagedTextXmpSchema : XmpSchema
{
    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.PagedTextSchema; }
    }

    protected override string NamespaceUri
    {
        // The namespace URI and prefix come from decoded strings, as does every property key
        // below.
        get { return PdfNamedAction.DecodeString("", 12); }
    }

    protected override string NamespacePrefix
    {
        get { return PdfNamedAction.DecodeString("", 16); }
    }

    public DimensionsStructure Dimensions
    {
        get
        {
            // The as-cast yields null, rather than throwing, when the stored structure is not a
            // DimensionsStructure.
            XmpStructure structure = GetStructure(PdfNamedAction.DecodeString("", 12), XmpStructureType.Dimensions);
            return structure as DimensionsStructure;
        }
    }

    public int PageCount
    {
        get
        {
            // The getter and the setter look up the same key, so a value set here is the one the
            // getter reads back.
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 10));
            return property.GetInt();
        }
        set
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 10));
            property.SetValue(value);
        }
    }

    public XmpItemArray Keywords
    {
        // Keywords is an unordered Bag, while Authors and Creators are ordered Seq arrays,
        // following the XMP array types.
        get { return GetArray(PdfNamedAction.DecodeString("", 2), XmpArrayType.Bag); }
    }

    public XmpItemArray Authors
    {
        get { return GetArray(PdfNamedAction.DecodeString("", 9), XmpArrayType.Seq); }
    }

    public XmpItemArray Creators
    {
        get { return GetArray(PdfNamedAction.DecodeString("", 17), XmpArrayType.Seq); }
    }

    protected internal PagedTextXmpSchema(XmpMetadata xmp)
        : base(xmp)
    {
    }
}

internal partial class ElementList2 : ContainerElement
{
    /// <summary>
    /// Every constructor first sets baseline to the NoBaseline sentinel, so the first TextBlock
    /// added decides the baseline.
    /// </summary>
    internal ElementList2()
    {
        baseline = NoBaseline;
    }

    internal ElementList2(ArrayList items)
    {
        baseline = NoBaseline;
        // AddElement is not called here, so this constructor does no baseline alignment itself.
        lines.AddLine(items);
    }

    internal ElementList2(Element element)
    {
        baseline = NoBaseline;
        ElementList2 other = element as ElementList2;
        // Another ElementList2 is flattened instead of nested: its items are added one by one
        // through AddElement, so its text blocks are aligned to this list's baseline.
        if (other != null)
        {
            for (int i = 0; i < other.ItemCount; i++)
            {
                AddElement(other.ItemAt(i));
            }
            return;
        }
        AddElement(element);
    }

    /// <summary>
    /// Builds a span that starts at item 0 and covers count items of the stored lines.
    /// </summary>
    internal LineSpan SpanAt(int count)
    {
        return new LineSpan(0, count, lines);
    }

    internal override bool AddElement(Element element)
    {
        // Only TextBlock elements take part in baseline alignment, and every other element is
        // added unchanged.
        TextBlock block = element as TextBlock;
        if (block != null)
        {
            AlignBaseline(block);
        }
        return base.AddElement(element);
    }

    /// <summary>
    /// The first TextBlock seen fixes the baseline at its anchor Y. Each later block with a
    /// different Y keeps its X and is moved onto that baseline, so blocks anchored at (0,20) and
    /// then (30,24) end up at (0,20) and (30,20).
    /// </summary>
    private void AlignBaseline(TextBlock block)
    {
        if (baseline == NoBaseline)
        {
            baseline = block.Anchor.Y;
            return;
        }
        if (block.Anchor.Y != baseline)
        {
            PointF anchor = block.Anchor;
            block.Anchor = new PointF(anchor.X, baseline);
        }
    }

    /// <summary>
    /// Shifts every item by the same offset, so their relative positions stay the same; the
    /// baseline field is not changed.
    /// </summary>
    internal void Offset(PointF offset)
    {
        for (int i = 0; i < ItemCount; i++)
        {
            PointF anchor = ItemAt(i).Anchor;
            ItemAt(i).Anchor = new PointF(anchor.X + offset.X, anchor.Y + offset.Y);
        }
    }

    internal override float MeanWidth
    {
        get
        {
            // Averages n item widths and the n−1 gaps between neighbours, which is 2n−1 terms.
            // Three items of width 10 with gaps of 2 give (30 + 4) / 5 = 6.8, and an empty list
            // gives 0.
            float total = ItemCount > 0 ? ItemAt(ItemCount - 1).MeanWidth : 0f;
            for (int i = 0; i < ItemCount - 1; i++)
            {
                total += (float)ElementSpacing.Gap(ItemAt(i), ItemAt(i + 1));
                total += ItemAt(i).MeanWidth;
            }
            if (ItemCount > 0)
            {
                return total / (2 * ItemCount - 1);
            }
            return 0f;
        }
    }

    /// <summary>
    /// Maps a flat index onto the lines. With lines of 2 and 3 items, index 3 skips the first line,
    /// becomes 1, and returns the second item of the second line. An index past the total, or a
    /// list with no spans, ends in InvalidOperationException.
    /// </summary>
    internal Element ItemAt(int index)
    {
        // On the single-span fast path, bounds are checked against the first line alone.
        if (SpanCount == 1)
        {
            if (index < 0 || index >= lines.GetLine(0).Count)
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("", 11));
            }
            return (Element)lines.GetLine(0)[index];
        }
        if (SpanCount < 1)
        {
            throw new InvalidOperationException(PdfNamedAction.DecodeString("", 11));
        }
        for (int line = 0; line < lines.LineCount(); line++)
        {
            if (index < 0)
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("", 11));
            }
            if (index < lines.GetLine(line).Count)
            {
                return (Element)lines.GetLine(line)[index];
            }
            index -= lines.GetLine(line).Count;
        }
        throw new InvalidOperationException(PdfNamedAction.DecodeString("", 11));
    }

    internal override float MaxExtent
    {
        get
        {
            float total = 0f;
            // Adds up the MaxExtent of each span's content.
            foreach (LineSpan span in this)
            {
                total += span.Content().MaxExtent;
            }
            return total;
        }
    }

    internal int SpanCount
    {
        get { return SegmentCount(); }
    }

    internal override PointF Anchor
    {
        // The getter reads from the first item, so an empty list throws through ItemAt; the setter
        // writes the base anchor instead.
        get { return ItemAt(0).Anchor; }
        set { base.Anchor = value; }
    }

    internal int ItemCount
    {
        get
        {
            // Uses a fast path for a single line and otherwise adds up the counts of all lines.
            if (lines.LineCount() == 1)
            {
                return lines.GetLine(0).Count;
            }
            int count = 0;
            for (int i = 0; i < lines.LineCount(); i++)
            {
                count += lines.GetLine(i).Count;
            }
            return count;
        }
    }

    static ElementList2()
    {
        // -1 marks that no TextBlock has fixed the baseline yet.
        NoBaseline = -1f;
    }
}

internal class OpacityTransform : ColorFilter
{
    public override ArgbColor Apply(ArgbColor color)
    {
        // Converts to ColorModel, multiplies its Level by the parameter and converts back, keeping
        // the original alpha, so a parameter of 0.5 halves the level.
        ColorModel model = new ColorModel(color);
        model.Level(model.Level() * Parameter().Value());
        return new ArgbColor(color.Alpha(), model.Rgb());
    }

    protected override ColorFilter CreateInstance()
    {
        return new OpacityTransform();
    }
}

internal partial class TextRun : ColorBase
{
    public TextRun()
    {
    }

    public TextRun(string text)
    {
        this.text = text;
    }

    public string Text
    {
        get
        {
            // A null text, from the parameterless constructor or a null assignment, is replaced by
            // the empty string on read, so Text never returns null.
            if (text == null)
            {
                text = string.Empty;
            }
            return text;
        }
        set { text = value; }
    }

    protected override ArgbColor Paint(PaintContext context)
    {
        // Each paint parses Text with ColorParser, and the context is not used.
        return ColorParser.Parse(Text);
    }

    public override Color Clone()
    {
        TextRun clone = new TextRun();
        // Text is copied through the property, so a null text reaches the clone as the empty
        // string.
        clone.Text = Text;
        CopyPropertiesTo(clone);
        return clone;
    }
}

internal class XmpStructureAccessor : XmpStructure
{
    protected override string PrefixName
    {
        // The prefix and the namespace URI come from decoded strings that are handed to the base
        // structure.
        get { return PdfNamedAction.DecodeString("", 1); }
    }

    protected override string NamespaceUriName
    {
        get { return PdfNamedAction.DecodeString("", 0); }
    }

    public string Title
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 7));
            return property.GetString();
        }
        set
        {
            // Each string setter rejects null with ArgumentNullException before it touches the
            // stored property.
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 3));
            }
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 3));
            property.SetValue(value);
        }
    }

    public string Author
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 9));
            return property.GetString();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 2));
            }
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 2));
            property.SetValue(value);
        }
    }

    public string Producer
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 19));
            return property.GetString();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
            }
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 10));
            property.SetValue(value);
        }
    }

    public string Keywords
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 4));
            return property.GetString();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 16));
            }
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 16));
            property.SetValue(value);
        }
    }

    public string Creator
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 8));
            return property.GetString();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 12));
            }
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 12));
            property.SetValue(value);
        }
    }

    public bool IsDraft
    {
        // IsDraft is a bool, so it needs no null check; it is stored through SetValue and read
        // with GetBool.
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 2));
            return property.GetBool();
        }
        set
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 9));
            property.SetValue(value);
        }
    }

    public string Locale
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 15));
            return property.GetString();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
            }
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecodeString("", 0));
            property.SetValue(value);
        }
    }

    public XmpItemArray Entries
    {
        // Entries is an ordered Seq array.
        get { return GetArray(PdfNamedAction.DecodeString("", 5), XmpArrayType.Seq); }
    }

    /// <summary>
    /// All arguments, including the isInitializing flag, pass straight to XmpStructure.
    /// </summary>
    internal XmpStructureAccessor(XmpMetadata xmp, XmlNode node, string prefix, string localName, string namespaceUri, bool isInitializing)
        : base(xmp, node, prefix, localName, namespaceUri, isInitializing)
    {
    }

    /// <summary>
    /// Does nothing when the base structure calls for entity initialization.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
