/*
 * Represents a TrueType font and turns glyph indices, glyph names and text into glyph outlines and
 * widths. The constructor creates the metrics, encoding and table helpers and the font program,
 * and passes this font to the helpers that take it. GetGlyph, GetGlyphByName and MeasureWidth all
 * end in ShowGlyph. ShowGlyph reads a byte range from the font program and runs it through a
 * GlyphRunBuilder and GlyphRunHandler pair into a new Diagram. Setting FaceName re-derives Style,
 * and the two name objects are built lazily from Text.
 */
using System;
using System.Collections;

internal class TrueTypeFont2 : FontBase2, ContentStream4
{
    private string fontFamilyName;
    private string fontPostScriptName;
    private string fontSubFamilyName;
    private GlyphInfo2 descriptor;
    private GlyphInfo2[] glyphs;
    private LanvoDex.General.Paper.Font.Common.FontStyle fontStyle;
    private FontMetrics2 metrics;
    private FontProgram program;
    private FontEncoding encoding;
    private FontTable2 table;
    private DocumentTree document;
    private LanguageStrings nameObject;
    private LanguageStrings fallbackNameObject;
    private ArrayList pending;
    /// <summary>
    /// Each lazy name object has its own lock, so building one never waits on the other.
    /// </summary>
    private object nameObjectLock = new object();
    private object fallbackNameObjectLock = new object();
    internal TrueTypeFont2(DocumentTree document)
    {
        this.metrics = new FontMetrics2(this);
        this.program = new FontProgram();
        this.encoding = new FontEncoding(this);
        this.table = new FontTable2(this);
        this.document = document;
        // Style keeps this default value until FaceName is first set; it is not the Regular value
        // that ParseStyle returns when nothing matches.
        this.fontStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        this.pending = new ArrayList();
    }
    internal FontProgram Program
    {
        get
        {
            return this.program;
        }
    }
    internal GlyphInfo2[] Glyphs
    {
        get
        {
            return this.glyphs;
        }
        set
        {
            this.glyphs = value;
        }
    }
    public GlyphInfo2 Descriptor
    {
        get
        {
            return this.descriptor;
        }
        set
        {
            this.descriptor = value;
        }
    }
    /// <summary>
    /// Nothing in this class adds to or reads this list; it is only exposed.
    /// </summary>
    internal ArrayList Pending
    {
        get
        {
            return this.pending;
        }
    }
    public KeyedObject Info
    {
        get
        {
            // No result is cached here; each read calls the provider again.
            return FontInfoProvider.ogy();
        }
    }
    public virtual string BaseName
    {
        get
        {
            return this.fontPostScriptName;
        }
        set
        {
            this.fontPostScriptName = value;
        }
    }
    public virtual string Text
    {
        get
        {
            return this.fontFamilyName;
        }
        set
        {
            this.fontFamilyName = value;
        }
    }
    public virtual LanguageStrings NameObject
    {
        get
        {
            // Double-checked locking builds the object at most once from the current Text, or from
            // an empty string when Text is null. Later changes to Text do not rebuild it, and the
            // setter replaces it without taking the lock.
            if (this.nameObject == null)
            {
                lock (this.nameObjectLock)
                {
                    if (this.nameObject == null)
                    {
                        this.nameObject = new LanguageStrings(this.Text != null ? this.Text : string.Empty);
                    }
                }
            }
            return this.nameObject;
        }
        set
        {
            this.nameObject = value;
        }
    }
    public virtual LanguageStrings FallbackNameObject
    {
        get
        {
            if (this.fallbackNameObject == null)
            {
                lock (this.fallbackNameObjectLock)
                {
                    if (this.fallbackNameObject == null)
                    {
                        this.fallbackNameObject = new LanguageStrings(this.Text != null ? this.Text : string.Empty);
                    }
                }
            }
            return this.fallbackNameObject;
        }
        set
        {
            this.fallbackNameObject = value;
        }
    }
    public virtual string FaceName
    {
        get
        {
            return this.fontSubFamilyName;
        }
        set
        {
            this.fontSubFamilyName = value;
            // Style is derived only here, so assigning the field directly would leave Style stale.
            this.fontStyle = this.ParseStyle(this.fontSubFamilyName);
        }
    }
    public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style
    {
        get
        {
            return this.fontStyle;
        }
    }
    public virtual CMapTable Encoding
    {
        get
        {
            return this.encoding;
        }
    }
    public virtual IMetricsProvider Metrics
    {
        get
        {
            return this.metrics;
        }
    }
    public virtual ICharMapper Table
    {
        get
        {
            return this.table;
        }
    }

    public virtual Diagram GetGlyph(FontFace2 face)
    {
        GlyphId glyphId;
        CharCode charCode;
        // A null face matches neither cast and ends in the FontException.
        if ((glyphId = face as GlyphId) != null)
        {
            return ShowGlyph(glyphId.aevk());
        }
        else if ((charCode = face as CharCode) != null)
        {
            return GetGlyphByName(charCode.uis());
        }
        else
        {
            throw new FontException("Invalid parameter.");
        }
    }
    public Diagram GetGlyphByName(string name)
    {
        // A name that does not resolve gives null rather than an exception.
        int getUnicodeIndex = this.GetGlyphIndex(name);
        if (getUnicodeIndex != -1)
        {
            return ShowGlyph(getUnicodeIndex);
        }
        return null;
    }
    internal int GetGlyphIndex(string name)
    {
        Hashtable hashtable_GlyphTable;
        // The -1 sentinel covers both a table of another type and an unknown name.
        FontTable2 fontTable = this.Table as FontTable2;
        if (fontTable == null)
        {
            return -1;
        }
        hashtable_GlyphTable = fontTable.adlc();
        if (hashtable_GlyphTable.ContainsKey(name))
        {
            // The stored value is cast to int and then to char, which keeps only its low 16 bits,
            // before ToKeyCode maps it. The cast to GlyphId throws InvalidCastException if
            // ToKeyCode returns another kind of key.
            GlyphId glyphId = (GlyphId)this.Table.ToKeyCode((char)(int)hashtable_GlyphTable[name]);
            return glyphId.aevk();
        }
        return -1;
    }

    /// <summary>
    /// Retrieves the designated character glyph through the integer index.
    /// </summary>
    public Diagram ShowGlyph(int glyphIndex)
    {
        int offset;
        int length;
        double advance = 0;
        // Descriptor is the fallback glyph info and must be set; otherwise reading the advance
        // throws when there is no glyph array or the index is out of range.
        GlyphInfo2 glyphInfo = this.Descriptor;
        if (this.glyphs != null && this.glyphs.Length != 0)
        {
            // The membership check only applies when per-glyph info exists; without it, any index
            // goes straight to the program lookup.
            if (!this.Program.aapx().aiqt(glyphIndex))
            {
                return null;
            }
            byte infoIndex = this.Program.aapx().aiqs(glyphIndex);
            // A byte index past the end of the array keeps Descriptor instead of throwing.
            if (infoIndex < this.glyphs.Length)
            {
                glyphInfo = this.glyphs[infoIndex];
            }
        }
        advance = glyphInfo.amzf().aszj;
        this.program.aaqc().aqdu(glyphIndex, out offset, out length);
        // The builder is always created from Descriptor, even when a per-glyph info entry was
        // chosen above.
        GlyphRunBuilder builder = new GlyphRunBuilder(this.Descriptor.amze().aaqs);
        Diagram diagram = new Diagram();
        GlyphRunHandler handler = new GlyphRunHandler(builder, this, glyphInfo, diagram);
        // The handler is attached and given the advance before the byte range is attached. The
        // diagram passed to it is the one returned.
        builder.SetHandler(handler);
        handler.ulm().ujq(advance);
        builder.Attach(new SegmentedByteBuffer(this.program.aaqc().aqdw(), offset, length));
        return diagram;
    }
    /// <summary>
    /// Gets the identifiers of all glyphs defined in the font.
    /// </summary>
    public FontFace2[] GetAllGlyphs()
    {
        // Ids run from 0 to the program's count minus one; for a count of 3 that is GlyphId 0, 1
        // and 2, and a count of 0 gives an empty array.
        FontFace2[] glyphIdArray = new FontFace2[this.program.aaqc().aqdv()];
        int cunt = 0;
        int charIndex = 0;
        while (charIndex < this.program.aaqc().aqdv())
        {
            glyphIdArray[cunt] = new GlyphId(charIndex);
            cunt++;
            charIndex++;
        }
        return glyphIdArray;
    }

    public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType
    {
        get
        {
            return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
        }
    }
    public DocumentTree Document
    {
        get
        {
            return this.document;
        }
    }

    public double MeasureWidth(string text, double fontSize)
    {
        string temp;
        Diagram charGlyph;
        string[] getStrings;
        int getCunt;
        double wordLength = 0;
        Hashtable hashtable_GlyphTable;
        // This lookup uses a different table accessor from the one in GetGlyphIndex.
        hashtable_GlyphTable = ((FontTable2)this.Table).__n5feceb66ffc86f38d952786c();
        for (int i = 0; i < text.Length; i++)
        {
            // Each character can yield several candidate glyph names, which are tried in order.
            // Only the first that is in the table and gives a non-null glyph adds width. A
            // character with no usable candidate adds nothing.
            getStrings = GlyphNames.ukj().ukg(text[i]);
            getCunt = 0;
            while (getCunt < getStrings.Length)
            {
                temp = getStrings[getCunt];
                if (hashtable_GlyphTable.ContainsKey(temp) == false)
                {
                    getCunt += 1;
                    continue;
                }
                int glyphId = (int)hashtable_GlyphTable[temp];
                charGlyph = GetGlyph(new GlyphId(glyphId));
                if (charGlyph == null)
                {
                    getCunt += 1;
                    continue;
                }
                wordLength += charGlyph.ujp();
                break;
            }
        }
        // Widths are summed in thousandths of the font size. For example, a total of 1500 at
        // fontSize 12 gives 1500 × 12 / 1000 = 18.
        return (wordLength * fontSize) / 1000.0;
    }
    private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string faceName)
    {
        const string italic = "italic";
        const string center = "center";
        string temp;
        LanvoDex.General.Paper.Font.Common.FontStyle getTypeFace = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        if (faceName != null)
        {
            // Matching is case-insensitive and by substring, so "Bold Italic" and "ITALIC" both
            // set Italic.
            temp = faceName.ToLower();
            if (temp.IndexOf(italic) != -1)
            {
                getTypeFace |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }
            if (temp.IndexOf(center) != -1)
            {
                getTypeFace |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }
        }
        // A null face name, or one with no matching substring, yields Regular; for example,
        // "Regular" itself maps to Regular.
        if (getTypeFace == default(LanvoDex.General.Paper.Font.Common.FontStyle))
        {
            getTypeFace = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }
        return getTypeFace;
    }
}
