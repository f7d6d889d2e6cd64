/*
 * Describes one run of encoded text together with the graphics state it was drawn with, and turns
 * it into per-glyph metrics. GetGlyph decodes the multi-byte character code at an index, looks up
 * its Segment in the glyph table and applies the text state's scale, spacing and horizontal
 * scaling. GlyphSequence returns a RunEnumerable whose RunEnumerator calls GetGlyph for successive
 * indices. TotalWidth and TotalHeight walk that sequence to add up the run's extent. Run lazily
 * builds one TextMetrics through GraphicsFactory and caches it.
 */
using System;
using System.Collections;

using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.Entities;

internal partial class DrawingElementBase : TextMetrics
{
    public DrawingElementBase(GraphicsState3 state, string text, Equatable[] entries, byte[] codes, int bytesPerCode, double fontSize,
        Hashtable glyphTable, double offset, FontFlags flags, double pointSize, FontSettings settings, bool isVertical, bool applySpacing,
        FontDescriptor layout, FontCache fontCache)
    {
        // Both checks run before any field is set, because state is dereferenced at once and codes
        // is indexed later by GetGlyph; text and entries are not checked.
        if (state == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("諌", 0));
        }
        if (codes == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("諌", 0));
        }
        this.state = state;
        // The run keeps a Clone() of the text state and reads it in FontSize, Descriptor, Metrics,
        // Offset, PointSize and GetGlyph, instead of reading the state's current text state.
        this.textState = (IChartSeries)state.TextState().Clone();
        this.font = state.Context().GetFontSettings();
        this.settings = settings;
        this.fontSize = fontSize;
        this.flags = flags;
        this.glyphTable = glyphTable;
        this.offset = offset;
        this.text = text;
        this.codes = codes;
        this.bytesPerCode = bytesPerCode;
        this.entries = entries;
        this.pointSize = pointSize;
        this.isVertical = isVertical;
        this.applySpacing = applySpacing;
        this.layout = layout;
        this.fontCache = fontCache;
    }

    public FontCache Options()
    {
        return this.fontCache;
    }

    public TextMetrics Run()
    {
        // The TextMetrics is built on the first call and reused afterwards; it always gets true
        // for the spacing flag, whatever this.applySpacing holds.
        if (this.run == null)
        {
            this.run = GraphicsFactory.CreateTextMetrics(this.state, this.layout, this.text, this.entries, this.codes, this.bytesPerCode,
                this.fontSize, this.glyphTable, this.flags, this.offset, this.pointSize, this.isVertical, true, this.fontCache);
        }
        return this.run;
    }

    public string Text()
    {
        return this.text;
    }

    public byte[] Codes()
    {
        return this.codes;
    }

    public Equatable[] Entries()
    {
        return this.entries;
    }

    public int BytesPerCode()
    {
        return this.bytesPerCode;
    }

    public FontDescriptor Layout()
    {
        return this.layout;
    }

    /// <summary>
    /// Reads the cloned text state, not the fontSize constructor argument.
    /// </summary>
    public double FontSize()
    {
        return this.textState.FontSize();
    }

    public bool IsVertical()
    {
        return this.isVertical;
    }

    public Hashtable GlyphTable()
    {
        return this.glyphTable;
    }

    /// <summary>
    /// Each glyph's advance (Metrics().X) is held in pending and added to total only when the next
    /// glyph arrives, together with that glyph's Width(); a code-32 glyph also adds Height(). For
    /// X=10 with Width 1, then a space with X=12, Width 1 and Height 3, the total is 11 + 16 = 27.
    /// </summary>
    public double TotalWidth()
    {
        double total = 0.0;
        double pending = 0.0;
        IGlyph previous = null;
        foreach (IGlyph glyph in this.GlyphSequence())
        {
            // If the held advance is zero or negative, nothing is flushed and the earlier glyph's
            // Width is dropped; its advance carries into the next sum.
            if (pending > 0.0)
            {
                if (previous.CharCode() == 32)
                {
                    pending += previous.Height() + previous.Width();
                }
                else
                {
                    pending += previous.Width();
                }
                total += pending;
                pending = 0.0;
            }
            pending += glyph.Metrics().X;
            previous = glyph;
        }
        // The last glyph is never followed by another, so its advance and spacing are flushed
        // here; an empty run returns 0.
        if (previous != null)
        {
            if (previous.CharCode() == 32)
            {
                pending += previous.Height();
                pending += previous.Width();
            }
            else
            {
                pending += previous.Width();
            }
            total += pending;
            pending = 0.0;
        }
        return total;
    }

    /// <summary>
    /// Adds up the Y parts of the glyph Segments, with no spacing added.
    /// </summary>
    public double TotalHeight()
    {
        double result = 0.0;
        foreach (IGlyph glyph in this.GlyphSequence())
        {
            result += glyph.Metrics().Y;
        }
        return result;
    }

    public FontFlags Flags()
    {
        return this.flags;
    }

    public FontSettings Descriptor()
    {
        return this.textState.Font();
    }

    public FontSettings Metrics()
    {
        return this.textState.ActiveFont();
    }

    /// <summary>
    /// With spacing applied, offset 2, char spacing 1 and horizontal scaling 50 give (2 + 1) × 0.5
    /// = 1.5.
    /// </summary>
    public double Offset()
    {
        if (!this.applySpacing)
        {
            return this.offset;
        }
        double num = this.offset;
        num += this.textState.CharSpacing();
        return num * ((double)this.textState.HorizontalScaling() / 100.0);
    }

    /// <summary>
    /// The value is read in thousandths of the font size: 500 with font size 12 and scaling 100
    /// gives 6.
    /// </summary>
    public double PointSize()
    {
        if (!this.applySpacing)
        {
            return this.pointSize;
        }
        double num = this.pointSize;
        num = num / 1000.0 * this.textState.FontSize();
        return num * ((double)this.textState.HorizontalScaling() / 100.0);
    }

    public IGlyphCollection GlyphSequence()
    {
        return new RunEnumerable(this);
    }

    /// <summary>
    /// GetGlyph builds a GlyphInfo for the code at index. Text()[index] and Entries()[index] must
    /// exist for that index.
    /// </summary>
    public IGlyph GetGlyph(int index)
    {
        int code = 0;
        // Bytes are joined most significant first, so with two bytes per code the bytes 0x01, 0x02
        // give 0x0102 = 258.
        for (int i = 0; i < this.BytesPerCode(); i++)
        {
            if (index * this.BytesPerCode() >= this.Codes().Length)
            {
                break;
            }
            code = (int)this.Codes()[i + index * this.BytesPerCode()]
                << 8 * (this.BytesPerCode() - i - 1) | code;
        }
        Segment metrics = Segment.Empty;
        double num = this.textState.CharSpacing();
        double num2 = this.textState.Scale();
        // A code missing from the table keeps Segment.Empty; a code found there has the text
        // state's Scale subtracted from its height.
        if (this.GlyphTable().Contains(code))
        {
            metrics = (Segment)this.GlyphTable()[code];
            metrics = new Segment(metrics.X, metrics.Y, metrics.Width, metrics.Height - num2);
        }
        // A single-byte space also gets the Leading value added to its spacing, and both the
        // advance and the spacing are multiplied by horizontal scaling / 100.
        if (this.applySpacing)
        {
            num = this.textState.CharSpacing();
            if (this.Text()[index] == ' ' && this.BytesPerCode() == 1)
            {
                num += this.textState.Leading();
            }
            metrics.X = metrics.X * ((double)this.textState.HorizontalScaling() / 100.0);
            num *= (double)this.textState.HorizontalScaling() / 100.0;
        }
        // The GlyphInfo's Width carries the computed spacing and its Height carries Leading;
        // TotalWidth relies on this.
        return new GlyphInfo(index, code, this.Text()[index],
            this.Entries()[index], metrics, num, this.textState.Leading());
    }

    public override string ToString()
    {
        return this.Text();
    }

    private readonly GraphicsState3 state;

    private readonly string text;

    private readonly byte[] codes;

    /// <summary>
    /// Maps an int character code to its Segment metrics.
    /// </summary>
    private readonly Hashtable glyphTable;

    private readonly double offset;

    private readonly double fontSize;

    private readonly FontFlags flags;

    /// <summary>
    /// Number of bytes in codes that form one character code.
    /// </summary>
    private int bytesPerCode;

    private Equatable[] entries;

    private bool isVertical;

    private bool applySpacing;

    private double pointSize;

    private readonly IChartSeries textState;

    private FontSettings font;

    private FontSettings settings;

    private TextMetrics run;

    private FontDescriptor layout;

    internal class RunEnumerable : IGlyphCollection
    {
        public RunEnumerable(TextMetrics owner)
        {
            this.owner = owner;
        }

        public IEnumerator GetEnumerator()
        {
            return new RunEnumerator(this.owner);
        }

        private TextMetrics owner;
    }

    internal struct GlyphInfo : IGlyph
    {
        public GlyphInfo(int position, int charCode, char code, Equatable entry, Segment metrics, double width, double height)
        {
            this.code = code;
            this.entry = entry;
            this.metrics = metrics;
            this.width = width;
            this.position = position;
            this.charCode = charCode;
            this.height = height;
        }

        public char Code()
        {
            return this.code;
        }

        public Equatable Entry()
        {
            return this.entry;
        }

        public Segment Metrics()
        {
            return this.metrics;
        }

        public double Width()
        {
            return this.width;
        }

        public double Height()
        {
            return this.height;
        }

        public int CharCode()
        {
            return this.charCode;
        }

        public int Position()
        {
            return this.position;
        }

        private char code;

        private Equatable entry;

        private Segment metrics;

        private double width;

        private double height;

        private int position;

        private int charCode;
    }

    internal class RunEnumerator : IEnumerator
    {
        public RunEnumerator(TextMetrics owner)
        {
            this.owner = owner;
        }

        public bool MoveNext()
        {
            // The loop stops on the length of ToString(), which is the run's text, multiplied by
            // bytes per code, rather than on the length of codes.
            if (this.index * this.owner.BytesPerCode() >= this.owner.ToString().Length)
            {
                return false;
            }
            this.current = this.owner.GetGlyph(this.index);
            this.index++;
            return true;
        }

        public void Reset()
        {
            this.index = 0;
        }

        object IEnumerator.Current
        {
            get
            {
                return this.current;
            }
        }

        private TextMetrics owner;

        private int index;

        private IGlyph current;
    }
}
