internal partial class SimpleFont : FontBase, IFont
{
    /// <summary>
    /// The lock objects must exist before PrimaryFont or SecondaryFont is read lazily. The metrics,
    /// encoding and cmap helpers receive this font so they can call back into it. Style stays at
    /// its default until StyleName is assigned.
    /// </summary>
    internal SimpleFont(FontOwner owner)
    {
        primaryLock = new object();
        secondaryLock = new object();
        descriptor = new GlyphMap(this);
        glyphTable = new GlyphTable();
        encoding = new EncodingTable(this);
        charMap = new SimpleCmap(this);
        this.owner = owner;
        style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        extraItems = new System.Collections.ArrayList();
    }

    internal GlyphTable GlyphTable
    {
        get
        {
            return glyphTable;
        }
    }

    /// <summary>
    /// The getter and the write-only GlyphFiles setter share glyphFiles; while it is null or empty,
    /// CreateGlyphRun reads every glyph from FontFile.
    /// </summary>
    internal FontFileStream[] GlyphFileList
    {
        get
        {
            return glyphFiles;
        }
    }

    internal FontFileStream[] GlyphFiles
    {
        set
        {
            glyphFiles = value;
        }
    }

    public FontFileStream FontFile
    {
        get
        {
            return fontFile;
        }
        set
        {
            fontFile = value;
        }
    }

    internal System.Collections.ArrayList ExtraItems
    {
        get
        {
            return extraItems;
        }
    }

    /// <summary>
    /// Reads FontRegistry.GetConfig() again on each access instead of storing a value.
    /// </summary>
    public FontConfig FontConfigSource
    {
        get
        {
            return FontRegistry.GetConfig();
        }
    }

    FontConfig IFont.FontConfigSource
    {
        get
        {
            return this.FontConfigSource;
        }
    }

    public virtual string FontFamily
    {
        get
        {
            return FontFamily2;
        }
        set
        {
            FontFamily2 = value;
        }
    }

    string IFont.FontFamily
    {
        get
        {
            return this.FontFamily;
        }
    }

    public virtual string FontName
    {
        get
        {
            return FontName2;
        }
        set
        {
            FontName2 = value;
        }
    }

    string IFont.FontName
    {
        get
        {
            return this.FontName;
        }
    }

    public virtual FontHandle PrimaryFont
    {
        get
        {
            // This is double-checked lazy creation. The outer test avoids locking once a handle
            // exists, and the inner test under primaryLock stops two threads from each building
            // one. A null FontName gives a handle named with an empty string. The setter does not
            // take the lock, and assigning null makes the next read build a new handle.
            if (primaryFont == null)
            {
                lock (primaryLock)
                {
                    if (primaryFont == null)
                    {
                        primaryFont = new FontHandle(FontName != null ? FontName : string.Empty);
                    }
                }
            }

            return primaryFont;
        }
        set
        {
            primaryFont = value;
        }
    }

    public virtual FontHandle SecondaryFont
    {
        // This getter follows the same pattern as PrimaryFont but uses its own lock and field, so
        // the two handles are separate objects built from the same name.
        get
        {
            if (secondaryFont == null)
            {
                lock (secondaryLock)
                {
                    if (secondaryFont == null)
                    {
                        secondaryFont = new FontHandle(FontName != null ? FontName : string.Empty);
                    }
                }
            }

            return secondaryFont;
        }
        set
        {
            secondaryFont = value;
        }
    }

    FontHandle IFont.SecondaryFont
    {
        get
        {
            return this.SecondaryFont;
        }
    }

    public virtual string StyleName
    {
        get
        {
            return StyleName2;
        }
        set
        {
            StyleName2 = value;
            // Style changes only through this setter, so it always matches the most recently
            // assigned StyleName.
            style = ParseStyle(StyleName2);
        }
    }

    public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style
    {
        get
        {
            return style;
        }
    }

    LanvoDex.General.Paper.Font.Common.FontStyle IFont.Style
    {
        get
        {
            return this.Style;
        }
    }

    IEncodingSource IFont.Encoding
    {
        get
        {
            return encoding;
        }
    }

    public virtual GlyphMapAccess Metrics
    {
        get
        {
            return descriptor;
        }
    }

    GlyphMapAccess IFont.Metrics
    {
        get
        {
            return this.Metrics;
        }
    }

    public virtual CharacterMap Cmap
    {
        get
        {
            return charMap;
        }
    }

    CharacterMap IFont.Cmap
    {
        get
        {
            return this.Cmap;
        }
    }

    /// <summary>
    /// A GlyphIndex builds a run directly. A GlyphName goes through FindGlyph, which returns null
    /// for an unknown name. Any other GlyphId kind throws FontException.
    /// </summary>
    public virtual GlyphRunResult FindFont(GlyphId glyph)
    {
        GlyphIndex index = glyph as GlyphIndex;

        if (index != null)
        {
            return CreateGlyphRun(index.GetIndex());
        }

        GlyphName name = glyph as GlyphName;

        if (name != null)
        {
            return FindGlyph(name.GetName());
        }

        throw new FontException(LanvoDex.Actions.PdfNamedAction.b("", 15));
    }

    public GlyphRunResult FindGlyph(string name)
    {
        int index = GetGlyphIndex(name);

        if (index != -1)
        {
            return CreateGlyphRun(index);
        }

        return null;
    }

    /// <summary>
    /// This lookup works only when Cmap is a SimpleCmap. The name's code is turned into a char and
    /// mapped back to a glyph, which must be a GlyphIndex or the cast throws. The method returns -1
    /// when the name is unknown or the cmap is some other type.
    /// </summary>
    internal int GetGlyphIndex(string name)
    {
        SimpleCmap cmap = Cmap as SimpleCmap;

        if (cmap != null)
        {
            System.Collections.Hashtable codes = cmap.GetCodesByName();

            if (codes.ContainsKey(name))
            {
                GlyphIndex glyph = (GlyphIndex)Cmap.GetGlyph((char)(int)codes[name]);
                return glyph.GetIndex();
            }
        }

        return -1;
    }

    public GlyphRunResult CreateGlyphRun(int glyphIndex)
    {
        FontFileStream file = FontFile;

        // The file defaults to FontFile. When glyph files exist, the selector picks one by byte
        // index, and an out-of-range index keeps the default; for example, with two files a
        // selector result of 3 falls back to FontFile.
        if (glyphFiles != null && glyphFiles.Length != 0)
        {
            byte fileIndex = GlyphTable.GetSelector().SelectFile(glyphIndex);

            if (fileIndex < glyphFiles.Length)
            {
                file = glyphFiles[fileIndex];
            }
        }

        double scale = file.GetInfo().Scale;
        int offset, length;
        // The char-strings table gives the offset and length that cut this glyph's program out of
        // the shared data passed to GlyphRun.
        glyphTable.GetCharStrings().GetRange(glyphIndex, out offset, out length);
        GlyphInterpreter interpreter = new GlyphInterpreter(FontFile.GetGlobals().Subroutines);
        GlyphRunResult result = new GlyphRunResult();
        GlyphRunState state = new GlyphRunState(interpreter, this, file, result);
        // The state must be installed as the handler before Execute, because the interpreter
        // writes the outline and width into result through it during execution.
        interpreter.SetHandler(state);
        state.GetOutput().SetScale(scale);
        interpreter.Execute(new GlyphRun(glyphTable.GetCharStrings().GetData(), offset, length));
        return result;
    }

    GlyphId[] IFont.GetGlyphs()
    {
        // Returns one GlyphIndex per char string, numbered 0 to count-1; a font with no char
        // strings gives an empty array.
        GlyphId[] glyphs = new GlyphId[glyphTable.GetCharStrings().GetCount()];
        int position = 0;

        for (int index = 0; index < glyphTable.GetCharStrings().GetCount(); index++)
        {
            glyphs[position] = new GlyphIndex(index);
            position++;
        }

        return glyphs;
    }

    public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType
    {
        get
        {
            return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
        }
    }

    LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFont.GlyphIdType
    {
        get
        {
            return this.GlyphIdType;
        }
    }

    FontOwner IFont.Owner
    {
        get
        {
            return owner;
        }
    }

    /// <summary>
    /// Each character contributes the width of the first candidate glyph name that is present in
    /// the cmap and whose run is not null. Characters with no match add nothing. A subclass
    /// FindFont that returns null, as SubsetFont does outside its subset, makes the loop try the
    /// next name. The cast throws if Cmap is not a SimpleCmap.
    /// </summary>
    public double MeasureWidth(string text, double size)
    {
        double width = 0d;
        System.Collections.Hashtable indices = ((SimpleCmap)Cmap).GetIndicesByName();

        for (int i = 0; i < text.Length; i++)
        {
            string[] names = CharacterTable.GetInstance().GetGlyphNames(text[i]);

            for (int j = 0; j < names.Length; j++)
            {
                string name = names[j];

                if (indices.ContainsKey(name))
                {
                    int index = (int)indices[name];
                    GlyphRunResult run = FindFont(new GlyphIndex(index));

                    if (run != null)
                    {
                        width += run.GetWidth();
                        break;
                    }
                }
            }
        }

        // Widths are in thousandths of the size; for example, 500 + 250 = 750 at size 12 gives 750
        // * 12 / 1000 = 9.
        return width * size / 1000d;
    }

    /// <summary>
    /// The lowercased name is matched, so case does not matter, and the style flags combine with
    /// |=. A null name or a name with no match yields Regular rather than the type's default value.
    /// </summary>
    private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string styleName)
    {
        LanvoDex.General.Paper.Font.Common.FontStyle result = default(LanvoDex.General.Paper.Font.Common.FontStyle);

        if (styleName != null)
        {
            string lower = styleName.ToLower();

            if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 14)) != -1)
            {
                result |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }

            if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 14)) != -1)
            {
                result |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }
        }

        if (result == default(LanvoDex.General.Paper.Font.Common.FontStyle))
        {
            result = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }

        return result;
    }
}
