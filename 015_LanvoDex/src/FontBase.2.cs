/*
 * Holds a font's names, style, glyph and code tables and font programs, and turns glyph references
 * into GlyphInfo objects by running glyph outline bytes through a content writer. Name setters
 * only store values, except FontName, which also recomputes the style flags. ShortName and
 * FullName fall back to the family name and are created lazily, each under its own lock. Lookup by
 * name goes through the code table's name codes to a numeric glyph index. GetGlyph then picks a
 * font program and replays that glyph's byte span, and MeasureWidth sums the widths of the
 * resulting glyphs.
 */
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;

internal class FontBase : IFontCore, IFont
{
    /// <summary>
    /// syncRoot guards the lazy creation of ShortName and altSyncRoot guards FullName, so building
    /// one name never waits on the other.
    /// </summary>
    private readonly object syncRoot;
    private readonly object altSyncRoot;
    private readonly GlyphTable charMap;
    private readonly EncodingTable encodingTable;
    private readonly MetricsSource metricsProvider;
    private readonly CodeTable charCodeMap;
    private readonly DocumentContext parentDocument;
    /// <summary>
    /// Entries returns this list itself, so callers add to it and read it directly.
    /// </summary>
    private readonly ArrayList entries;

    private string familyName;
    private string baseName;
    private string fontName;
    private FontProgram fontProgram;
    private FontProgram[] fontPrograms;
    private FontStyle style;
    private PdfName shortName;
    private PdfName fullName;

    internal FontBase(DocumentContext document)
    {
        syncRoot = new object();
        altSyncRoot = new object();
        // The glyph, metrics and code tables each get a back reference to this font, which they
        // are built around.
        charMap = new FontGlyphTable(this);
        encodingTable = new EncodingTable();
        metricsProvider = new FontMetricsSource(this);
        charCodeMap = new FontCodeTable(this);
        parentDocument = document;
        style = default(FontStyle);
        entries = new ArrayList();
    }

    internal EncodingTable Encoding()
    {
        return encodingTable;
    }

    /// <summary>
    /// May be null or empty, and GetGlyph then falls back to the single FontProgram.
    /// </summary>
    internal FontProgram[] FontPrograms()
    {
        return fontPrograms;
    }

    internal void FontPrograms(FontProgram[] programs)
    {
        fontPrograms = programs;
    }

    public FontProgram FontProgram()
    {
        return fontProgram;
    }

    public void FontProgram(FontProgram program)
    {
        fontProgram = program;
    }

    internal ArrayList Entries()
    {
        return entries;
    }

    public FontFactoryBase Factory()
    {
        return FontFactories.Default();
    }

    FontFactoryBase IFont.Factory()
    {
        return this.Factory();
    }

    public virtual string BaseName()
    {
        return baseName;
    }

    string IFont.BaseName()
    {
        return this.BaseName();
    }

    public virtual void BaseName(string name)
    {
        baseName = name;
    }

    public virtual string FamilyName()
    {
        return familyName;
    }

    string IFont.FamilyName()
    {
        return this.FamilyName();
    }

    public virtual void FamilyName(string name)
    {
        familyName = name;
    }

    public virtual PdfName ShortName()
    {
        // The unlocked test skips the lock once a name exists, and the second test inside the lock
        // stops two threads from both creating one. A null family name gives a PdfName built from
        // an empty string.
        if (shortName == (string)null)
        {
            lock (syncRoot)
            {
                if (shortName == (string)null)
                {
                    shortName = new PdfName(FamilyName() != null ? FamilyName() : string.Empty);
                }
            }
        }
        return shortName;
    }

    public virtual void ShortName(PdfName name)
    {
        shortName = name;
    }

    public virtual PdfName FullName()
    {
        if (fullName == (string)null)
        {
            lock (altSyncRoot)
            {
                if (fullName == (string)null)
                {
                    // Built from the family name, the same source ShortName uses, unless
                    // FullName(PdfName) stored another value first.
                    fullName = new PdfName(FamilyName() != null ? FamilyName() : string.Empty);
                }
            }
        }
        return fullName;
    }

    PdfName IFont.FullName()
    {
        return this.FullName();
    }

    public virtual void FullName(PdfName name)
    {
        fullName = name;
    }

    public virtual string FontName()
    {
        return fontName;
    }

    public virtual void FontName(string name)
    {
        fontName = name;
        // Each call parses the new name again, so the style always follows the latest font name
        // and earlier flags are replaced.
        style = ParseStyle(fontName);
    }

    public virtual FontStyle Style()
    {
        return style;
    }

    FontStyle IFont.Style()
    {
        return this.Style();
    }

    MetricsSource IFont.MetricsSource()
    {
        return metricsProvider;
    }

    public virtual GlyphTable GlyphMap()
    {
        return charMap;
    }

    GlyphTable IFont.GlyphMap()
    {
        return this.GlyphMap();
    }

    public virtual CodeTable CodeMap()
    {
        return charCodeMap;
    }

    CodeTable IFont.CodeMap()
    {
        return this.CodeMap();
    }

    public virtual GlyphInfo GetGlyphByObject(GlyphRef glyph)
    {
        // An integer reference is a glyph index and goes straight to GetGlyph. A named reference
        // goes through the code table, and any other kind of reference throws FontException.
        PdfInteger index = glyph as PdfInteger;
        if (index != null)
        {
            return GetGlyph(index.Value());
        }
        PdfReference reference = glyph as PdfReference;
        if (reference != null)
        {
            return GetGlyphByName(reference.Name());
        }
        throw new FontException(PdfNamedAction.DecodeString("", 13));
    }

    GlyphInfo IFont.GetGlyphByObject(GlyphRef glyph)
    {
        return this.GetGlyphByObject(glyph);
    }

    public GlyphInfo GetGlyphByName(string name)
    {
        // An unknown name gives null rather than an exception.
        int index = IndexOfName(name);
        if (index != -1)
        {
            return GetGlyph(index);
        }
        return null;
    }

    internal int IndexOfName(string name)
    {
        // Name lookup needs the name-code hashtable that only FontCodeTable has, so any other code
        // table gives -1, and so does a name that is not in it.
        FontCodeTable codeTable = CodeMap() as FontCodeTable;
        if (codeTable == null)
        {
            return -1;
        }
        Hashtable nameCodes = codeTable.NameCodes();
        if (!nameCodes.ContainsKey(name))
        {
            return -1;
        }
        // The stored name code is cast to char and looked up again in the code map, and that entry
        // is cast to PdfInteger to get the glyph index. An entry of another type throws
        // InvalidCastException.
        PdfInteger code = (PdfInteger)CodeMap().Lookup((char)(int)nameCodes[name]);
        return code.Value();
    }

    public GlyphInfo GetGlyph(int glyphId)
    {
        // Starts with the single font program. When several are set, the encoding's program
        // selector picks one by glyph id, and an index past the array keeps the default; for
        // example, with two programs and a selector result of 3, FontProgram() is used.
        FontProgram program = FontProgram();
        if (fontPrograms != null && fontPrograms.Length != 0)
        {
            byte programIndex = Encoding().ProgramSelector().IndexOf(glyphId);
            if (programIndex < fontPrograms.Length)
            {
                program = fontPrograms[programIndex];
            }
        }

        // The chosen program supplies the scale, which is set on the painter's page before the
        // outline is written.
        double scale = program.Metrics().Scale;
        int offset;
        int length;
        // Offset and length mark this glyph's bytes inside the shared glyph data block.
        encodingTable.Glyphs().Locate(glyphId, out offset, out length);

        // The writer reads the content of FontProgram(), while the painter gets the program chosen
        // above.
        ContentWriter writer = new ContentWriter(FontProgram().Data().Content);
        GlyphInfo info = new GlyphInfo();
        ContentPainter painter = new ContentPainter(writer, this, program, info);
        // The painter must be set as handler, and its scale set, before Write. Writing the span
        // drives the painter, and the painter is what fills info.
        writer.SetHandler(painter);
        painter.GetPage().SetScale(scale);
        writer.Write(new GlyphSpan(encodingTable.Glyphs().Data(), offset, length));
        return info;
    }

    GlyphRef[] IFont.GlyphIds()
    {
        // The ids are the indexes 0 to Count-1 of the glyph table, each wrapped as a PdfInteger.
        // An empty table gives an empty array.
        GlyphRef[] glyphs = new GlyphRef[encodingTable.Glyphs().Count()];
        int index = 0;
        for (int glyphId = 0; glyphId < encodingTable.Glyphs().Count(); glyphId++)
        {
            glyphs[index] = new PdfInteger(glyphId);
            index++;
        }
        return glyphs;
    }

    public GlyphIDTypeEnum GlyphIdType()
    {
        return GlyphIDTypeEnum.Int32Index;
    }

    GlyphIDTypeEnum IFont.GlyphIdType()
    {
        return this.GlyphIdType();
    }

    DocumentContext IFont.Document()
    {
        return parentDocument;
    }

    public double MeasureWidth(string text, double fontSize)
    {
        double width = 0d;
        // The cast needs the code map to be a FontCodeTable, and any other type throws
        // InvalidCastException.
        Hashtable widthCodes = ((FontCodeTable)CodeMap()).WidthCodes();
        for (int charIndex = 0; charIndex < text.Length; charIndex++)
        {
            // A character can map to several glyph names. The first name that has a width code and
            // yields a glyph adds its width, and a character with no such name adds nothing.
            string[] names = GlyphNameTable.Instance().GetNames((int)text[charIndex]);
            for (int nameIndex = 0; nameIndex < names.Length; nameIndex++)
            {
                string name = names[nameIndex];
                if (!widthCodes.ContainsKey(name))
                {
                    continue;
                }
                int code = (int)widthCodes[name];
                GlyphInfo glyph = GetGlyphByObject(new PdfInteger(code));
                if (glyph != null)
                {
                    width += glyph.Width();
                    break;
                }
            }
        }
        // Widths are in thousandths of the font size. For glyph widths 500 and 250 at size 12 the
        // result is 750 * 12 / 1000 = 9, and an empty string gives 0.
        return width * fontSize / 1000d;
    }

    private FontStyle ParseStyle(string name)
    {
        // Matching is a substring search on the lowercased name. A null name, or one with no
        // match, ends as Regular.
        FontStyle result = default(FontStyle);
        if (name != null)
        {
            string lowerName = name.ToLower();
            if (lowerName.IndexOf(PdfNamedAction.DecodeString("", 9)) != -1)
            {
                result |= FontStyle.Italic;
            }
            if (lowerName.IndexOf(PdfNamedAction.DecodeString("", 9)) != -1)
            {
                result |= FontStyle.Bold;
            }
        }
        // Regular is used only when no flag was set, so it is never combined with Italic or Bold.
        if (result == default(FontStyle))
        {
            result = FontStyle.Regular;
        }
        return result;
    }
}
