/*
 * Represents one run of encoded text, split into glyphs with the page's graphics state as it was
 * at construction. The raw bytes are cut into character codes of BytesPerChar bytes each. GetGlyph
 * pairs each code with its character, font face and override metrics, then adjusts the spacing and
 * width by the kept state. Glyphs returns an enumerable whose enumerator calls GetGlyph for index
 * 0, 1, 2 and onward. TotalWidth and Advance fold those glyphs into run totals, and ShapedRun
 * builds a run from the same inputs through LayerFactory once and caches it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Render.ViewLayer.Entities;

internal partial class TextRun5 : GlyphRunBase
{
    private readonly PageContent2 page;

    private readonly string text;

    private readonly byte[] data;

    private readonly Hashtable glyphOverrides;

    private readonly double offset;

    private readonly double size;

    private readonly FontFlags flags;

    private int bytesPerChar;

    private FontFace2[] fonts;

    private bool isVertical;

    private bool applyState;

    private double charSpacing;

    /// <summary>
    /// This is the result of cloning the page's graphics state in the constructor. Every
    /// state-dependent value below is read from it, not from the page.
    /// </summary>
    private readonly GraphicsState2 state;

    private IMatrixTransform deviceMatrix;

    private IMatrixTransform textMatrix;

    private GlyphRunBase shapedRun;

    private ContentStream4 contentStream;

    public FontCache2 Context() => context;

    public GlyphRunBase ShapedRun()
    {
        // The shaped run is built on first call and then reused. It passes true where this run
        // passes its own applyState.
        if (shapedRun == null)
        {
            shapedRun = LayerFactory.CreateRun(page, contentStream, text, fonts, data, bytesPerChar, size, glyphOverrides, flags, offset, charSpacing, isVertical, true, context);
        }
        return shapedRun;
    }

    public string Text()
    {
        return text;
    }

    public byte[] Data()
    {
        return data;
    }

    public FontFace2[] Fonts()
    {
        return fonts;
    }

    public int BytesPerChar()
    {
        return bytesPerChar;
    }

    public ContentStream4 FontStateValue()
    {
        return contentStream;
    }

    public double Spacing()
    {
        // Returns the kept state's font size.
        return state.FontSize();
    }

    public bool IsVertical()
    {
        return isVertical;
    }

    public Hashtable GlyphOverrides()
    {
        return glyphOverrides;
    }

    /// <summary>
    /// Width is kept pending for the last glyph and committed when the next glyph arrives, together
    /// with that glyph's Advance (plus Ascent for code 32). For widths 5 and 6 with Advance 1 each,
    /// this gives 5+1 and then 6+1 after the loop, for 13.
    /// </summary>
    public double TotalWidth()
    {
        double num = 0.0;
        double num2 = 0.0;
        ICharMetrics previous = null;
        IEnumerator enumerator = Glyphs().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ICharMetrics glyph = (ICharMetrics)enumerator.Current;
                // A zero pending width skips this step, so a zero-width glyph's own spacing is
                // added only if it is the last glyph.
                if (num2 > 0.0)
                {
                    if (previous.CharCode() != 32)
                    {
                        num2 += previous.Advance();
                    }
                    else
                    {
                        // On a Glyph, Ascent holds the word spacing GetGlyph passed in.
                        num2 += previous.Ascent() + previous.Advance();
                    }
                    num += num2;
                    num2 = 0.0;
                }
                num2 += glyph.Outline().Width;
                previous = glyph;
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // The last glyph's spacing is added here, after the loop. An empty run returns 0.
        if (previous != null)
        {
            if (previous.CharCode() != 32)
            {
                num2 += previous.Advance();
            }
            else
            {
                num2 += previous.Ascent();
                num2 += previous.Advance();
            }
            num += num2;
        }
        return num;
    }

    public double Advance()
    {
        double num = 0.0;
        IEnumerator enumerator = Glyphs().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ICharMetrics glyph = (ICharMetrics)enumerator.Current;
                // Sums the override heights of all glyphs. A glyph without an override adds the
                // height of GlyphMetrics.Empty.
                num += glyph.Outline().Height;
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return num;
    }

    public FontFlags Flags()
    {
        return flags;
    }

    public IMatrixTransform Matrix()
    {
        return state.Matrix();
    }

    public IMatrixTransform InverseMatrix()
    {
        return state.InverseMatrix();
    }

    public double HorizontalOffset()
    {
        if (!applyState)
        {
            return offset;
        }
        double num = offset;
        num += state.CharacterSpacing();
        // Character spacing is added before horizontal scaling. For example, an offset of 2,
        // spacing of 1 and scaling of 50 give 1.5.
        return (num *= (double)state.HorizontalScaling() / 100.0);
    }

    public double CharSpacing()
    {
        if (!applyState)
        {
            return charSpacing;
        }
        double num = charSpacing;
        // The value is read in thousandths of the font size. For example, 250 at size 12 and 100
        // scaling gives 3.
        num = num / 1000.0 * state.FontSize();
        return (num *= (double)state.HorizontalScaling() / 100.0);
    }

    public IGlyphCollection Glyphs()
    {
        return new GlyphEnumerable(this);
    }

    public ICharMetrics GetGlyph(int index)
    {
        int code = 0;
        // Bytes are read big-endian. With 2 bytes per char, 0x01 0x02 gives 258. An index past the
        // end of data leaves the code at 0.
        if (index * BytesPerChar() < Data().Length)
        {
            for (int i = 0; i < BytesPerChar(); i++)
            {
                code = Data()[i + index * BytesPerChar()] << 8 * (BytesPerChar() - i - 1) | code;
            }
        }
        GlyphMetrics metrics = GlyphMetrics.Empty;
        double spacing = state.CharacterSpacing();
        double rise = state.TextRise();
        // The override table is keyed by the integer code. The override's vertical offset is
        // lowered by the text rise.
        if (GlyphOverrides().Contains(code))
        {
            metrics = (GlyphMetrics)GlyphOverrides()[code];
            metrics = new GlyphMetrics(metrics.Width, metrics.Height, metrics.OffsetX, metrics.OffsetY - rise);
        }
        if (applyState)
        {
            spacing = state.CharacterSpacing();
            // Word spacing is added only for a space in a single-byte encoding, and only when
            // applyState is set. Width and spacing are then both scaled by horizontal scaling.
            if (Text()[index] == ' ' && BytesPerChar() == 1)
            {
                spacing += state.WordSpacing();
            }
            metrics.Width = metrics.Width * ((double)state.HorizontalScaling() / 100.0);
            spacing *= (double)state.HorizontalScaling() / 100.0;
        }
        // The arguments fill Glyph in order: the index becomes Code, the byte code becomes
        // CharCode, the spacing becomes Advance, and the word spacing becomes Ascent.
        return new Glyph(index, code, Text()[index], Fonts()[index], metrics, spacing, state.WordSpacing());
    }

    public override string GetText()
    {
        return Text();
    }

    public TextRun5(PageContent2 page, string text, FontFace2[] fonts, byte[] data, int bytesPerChar, double size, Hashtable glyphOverrides, double offset, FontFlags flags, double charSpacing, IMatrixTransform textMatrix, bool isVertical, bool applyState, ContentStream4 contentStream, FontCache2 context)
    {
        // Only page and data are checked for null. A null text, fonts or glyphOverrides fails
        // later in GetGlyph.
        if (page == null)
        {
            throw new ArgumentNullException();
        }
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        this.page = page;
        state = (GraphicsState2)page.GraphicsState().Clone();
        deviceMatrix = page.Device().Transform();
        this.textMatrix = textMatrix;
        this.size = size;
        this.flags = flags;
        this.glyphOverrides = glyphOverrides;
        this.offset = offset;
        this.text = text;
        this.data = data;
        this.bytesPerChar = bytesPerChar;
        this.fonts = fonts;
        this.charSpacing = charSpacing;
        this.isVertical = isVertical;
        this.applyState = applyState;
        this.contentStream = contentStream;
        this.context = context;
    }

    internal class GlyphEnumerable : IGlyphCollection
    {
        private GlyphRunBase run;

        public GlyphEnumerable(GlyphRunBase run)
        {
            this.run = run;
        }

        public IEnumerator GetEnumerator() => new GlyphEnumerator(run);
    }

    /// <summary>
    /// Holds one glyph's values exactly as GetGlyph passed them. The accessors return them
    /// unchanged.
    /// </summary>
    internal struct Glyph : ICharMetrics
    {
        private char character;

        private FontFace2 face;

        private GlyphMetrics outline;

        private double advance;

        private double ascent;

        private int code;

        private int charCode;

        public char Character() => character;

        public FontFace2 Glyph2() => face;

        public GlyphMetrics Outline() => outline;

        public double Advance() => advance;

        public double Ascent() => ascent;

        public int CharCode() => charCode;

        public int Code() => code;

        public Glyph(int code, int charCode, char character, FontFace2 face, GlyphMetrics outline, double advance, double ascent)
        {
            this.character = character;
            this.face = face;
            this.outline = outline;
            this.advance = advance;
            this.code = code;
            this.charCode = charCode;
            this.ascent = ascent;
        }
    }

    internal class GlyphEnumerator : IEnumerator
    {
        private GlyphRunBase run;

        private int index;

        private ICharMetrics current;

        public bool MoveNext()
        {
            // The end is tested against the text length, not the data length. GetGlyph also
            // indexes Text() and Fonts() directly by the glyph index.
            if (index * run.BytesPerChar() >= run.GetText().Length)
            {
                return false;
            }
            current = run.GetGlyph(index);
            index++;
            return true;
        }

        public void Reset()
        {
            // Only the index is reset. Current keeps the last glyph until the next MoveNext.
            index = 0;
        }

        object IEnumerator.Current => current;

        public GlyphEnumerator(GlyphRunBase run)
        {
            this.run = run;
        }
    }
}
