/*
 * Represents a Type1 font whose names, encoding and glyph programs come from a Type1FontData. To
 * build a glyph, its name is looked up in the stream source to get an entry index. That entry's
 * bytes are pushed onto a shared buffer and run through a Type1OperandHandler, which feeds a
 * PdfPageContentProcessor that fills a new GlyphPage. The pen, outline, metrics and glyph-encoding
 * objects are created lazily, each under its own lock. MeasureWidth and ComputeStyle derive width
 * and style from glyph data and font names.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;
using System;
using System.Collections;

internal partial class DocumentFont : FontProgramBase, ITextRun
{
    private Type1FontData fontData;

    private GlyphEncoding2 glyphEncoding;

    private NamePair2 encoding;

    /// <summary>
    /// Shared by every GetGlyph call: each call pushes one entry's bytes with Write and removes
    /// them with Pop.
    /// </summary>
    private SegmentedByteBuffer buffer;

    private StreamLengthReader transform;

    private ArrayList items;

    private FontStyle style;

    private CultureNameTable pen;

    private CultureNameTable outline;

    /// <summary>
    /// There is one lock object per lazily built member, so building one member does not block the
    /// others.
    /// </summary>
    private System.Object penLock = new();

    private System.Object outlineLock = new();

    private System.Object glyphLock = new();

    private System.Object metricsLock = new();

    private CostModel vvw;

    internal DocumentFont(NamePair2 encoding)
        : base()
    {
        this.fontData = new Type1FontData();
        this.buffer = new SegmentedByteBuffer();
        this.transform = new StreamLengthReader(this);
        this.encoding = encoding;
        this.items = [];
        this.style = default(FontStyle);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual Type1FontData FontData()
    {
        return this.fontData;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual void SetFontData(Type1FontData fontData)
    {
        this.fontData = fontData;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ArrayList Items()
    {
        return this.items;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public NamedItem SharedNamedItem()
    {
        return SharedServices.muh();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.String Family()
    {
        return this.FontData().GetEncodingMap().GetFamilyName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.String Name()
    {
        return this.FontData().GetFontName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual CultureNameTable Pen()
    {
        // Double-checked creation: the outer test skips locking once the table exists, and the
        // inner test stops two threads from each building one. The table is built from Name(), so
        // the font data must already be usable.
        if (this.pen == null)
        {
            lock (this.penLock)
            {
                if (this.pen == null)
                {
                    this.pen = new CultureNameTable(this.Name());
                }
            }
        }

        return this.pen;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetPen(CultureNameTable pen)
    {
        this.pen = pen;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual CultureNameTable Outline()
    {
        if (this.outline == null)
        {
            lock (this.outlineLock)
            {
                if (this.outline == null)
                {
                    // Built separately from the pen table, so the two are distinct objects even
                    // though both start from the same name.
                    this.outline = new CultureNameTable(this.Name());
                }
            }
        }

        return this.outline;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetSecondaryFont(CultureNameTable outline)
    {
        this.outline = outline;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.String Text()
    {
        return this.FontData().GetEncodingMap().GetFullName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual FontStyle Style()
    {
        return this.ComputeStyle();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual FontEncoding2 Transform()
    {
        return this.transform;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual CostModel Metrics()
    {
        if (this.vvw == null)
        {
            lock (this.metricsLock)
            {
                if (this.vvw == null)
                {
                    // The metrics object wraps this font and is built once, using the same
                    // double-checked pattern as Pen.
                    this.vvw = new Caption2(this);
                }
            }
        }

        return this.vvw;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual CharMapBase Glyph()
    {
        if (this.glyphEncoding == null)
        {
            lock (this.glyphLock)
            {
                if (this.glyphEncoding == null)
                {
                    this.glyphEncoding = new GlyphEncoding2(this);
                }
            }
        }

        return this.glyphEncoding;
    }

    /// <summary>
    /// Resolves a glyph name to its entry index through the sbj table. A name that is not in the
    /// table yields null rather than an error.
    /// </summary>
    public virtual GlyphPage GetGlyph(System.String name)
    {
        GlyphPage result = null;
        if (this.FontData().GetStreamSource().sbj.ContainsKey(name))
        {
            result = this.GetGlyph((System.Int32)this.FontData().GetStreamSource().sbj[name]);
        }

        return result;
    }

    /// <summary>
    /// Builds a glyph from the sbh entry at this index; an index outside the array throws. The
    /// handler gets the processor as its target before loading, so the decoded operators land in
    /// result.
    /// </summary>
    private GlyphPage GetGlyph(System.Int32 index)
    {
        BinaryEntry entry = this.FontData().GetStreamSource().sbh[index];
        GlyphPage result = new GlyphPage();
        Type1OperandHandler handler = new Type1OperandHandler(
            this.FontData().GetPrivateDict().kfv());
        PdfPageContentProcessor processor = new PdfPageContentProcessor(
            handler, this, result);
        handler.SetCurrentTarget(processor);
        try
        {
            this.buffer.Write(entry.Data);
            handler.LoadObject(this.buffer);
        }
        finally
        {
            // Runs even when parsing throws, so the shared buffer never keeps a stale entry for
            // the next glyph.
            this.buffer.Pop();
        }

        return result;
    }

    /// <summary>
    /// Accepts a NameValue, which is looked up by name, or a ZeroValue, which is used as an entry
    /// index. Any other value type throws ParseException.
    /// </summary>
    public virtual GlyphPage FindGlyph(ValueBase glyphId)
    {
        NameValue nameValue = glyphId as NameValue;
        if (ValueBase.IsNotEqualTo(nameValue, null))
        {
            return this.GetGlyph(nameValue.Name());
        }

        ZeroValue zeroValue = glyphId as ZeroValue;
        if (zeroValue != null)
        {
            return this.GetGlyph(zeroValue.GetValue());
        }

        throw new ParseException(PdfNamedAction.b("", 13));
    }

    /// <summary>
    /// Forwards to the virtual FindGlyph, so subclass overrides also apply to callers that go
    /// through ITextRun.
    /// </summary>
    GlyphPage ITextRun.GetGlyphPage(ValueBase glyphId)
    {
        return this.FindGlyph(glyphId);
    }

    /// <summary>
    /// Returns null when the stream source or its entry array is missing. Otherwise it returns one
    /// name per entry in array order, so position i matches entry index i.
    /// </summary>
    public virtual ValueBase[] GetChars()
    {
        ValueBase[] result = null;
        if (this.FontData().GetStreamSource() != null && this.FontData().GetStreamSource().sbh != null)
        {
            result = new ValueBase[this.FontData().GetStreamSource().sbh.Length];
            System.Int32 index = 0;
            foreach (BinaryEntry entry in this.FontData().GetStreamSource().sbh)
            {
                result[index] = new NameValue(entry.Name);
                index++;
            }
        }

        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual GlyphIDTypeEnum GlyphIdType()
    {
        return GlyphIDTypeEnum.ASCIIStringName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual NamePair2 Encoding()
    {
        return this.encoding;
    }

    /// <summary>
    /// For each character, adds the width of the first candidate glyph name that resolves.
    /// Characters with no resolvable name add nothing, and empty text gives 0. Widths are in
    /// thousandths of the font size: 500 plus 250 at size 12 gives 750 * 12 / 1000 = 9.
    /// </summary>
    public System.Double MeasureWidth(System.String text, System.Double fontSize)
    {
        System.Double result = 0;
        System.Collections.Hashtable codes = ((GlyphEncoding2)this.Glyph()).GetNameTable();
        for (System.Int32 i = 0; i < text.Length; i++)
        {
            System.String[] names = SharedInstanceHolder.GetInstance().GetNames(text[i]);
            foreach (System.String name in names)
            {
                // ReadOnlyFont cannot load glyph programs, so it is measured from its metrics, and
                // a zero width is treated as not found.
                if (this is ReadOnlyFont)
                {
                    System.Double glyphWidth = ((Caption2)this.Metrics()).GetWidth(
                        new NameValue(name));
                    if (glyphWidth == 0)
                    {
                        continue;
                    }

                    result += glyphWidth;
                    break;
                }

                // Other fonts map the name to a code through the glyph encoding's name table and
                // use the glyph's OffsetX as its width.
                if (!codes.ContainsKey(name))
                {
                    continue;
                }

                System.Int32 code = (System.Int32)codes[name];
                GlyphPage page = this.FindGlyph(new ZeroValue(code));
                if (page == null)
                {
                    continue;
                }

                result += page.OffsetX;
                break;
            }
        }

        return result * fontSize / 1000;
    }

    /// <summary>
    /// Bold is set when the lowered full name contains a marker text. Italic is set when the italic
    /// angle is nonzero or the name contains a marker. A null full name skips both checks,
    /// including the angle. If no flag is set, the result becomes Regular; for example, angle -12
    /// with no marker gives Italic only.
    /// </summary>
    private FontStyle ComputeStyle()
    {
        FontStyle result = default;
        System.String familyName = this.FontData().GetEncodingMap().GetFullName();
        System.Double italicAngle = this.FontData().GetEncodingMap().GetItalicAngle();
        if (familyName != null)
        {
            System.String lowered = familyName.ToLower();
            if (lowered.IndexOf(PdfNamedAction.b("", 15)) != -1)
            {
                result |= FontStyle.Bold;
            }

            if (italicAngle != 0
                || lowered.IndexOf(PdfNamedAction.b("", 15)) != -1
                || lowered.IndexOf(PdfNamedAction.b("", 15)) != -1)
            {
                result |= FontStyle.Italic;
            }
        }

        if (result == default(FontStyle))
        {
            result = FontStyle.Regular;
        }

        return result;
    }
}
