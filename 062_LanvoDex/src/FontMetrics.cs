/*
 * Holds the metrics, names and character map of one font, and turns glyph data into scaled widths,
 * kerning values and encoded text. Callers load the names from a name table and set the numeric
 * metrics, character map and kerning table through the setters before measuring. MeasureText,
 * MeasureGlyph, GetKerningScaled and GetAverageWidth all route their font-unit values through
 * ScaleWidth, so each depends on UnitsPerEm being set. UniqueKey and ResolveName derive
 * identifiers from the family name, full name and style, and CreateReader picks a lookup object
 * from the open and HasTable flags.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;

internal class FontMetrics
{
    #region Properties

    public string FamilyName
    {
        get { return m_familyName; }
    }

    public string SubFamilyName
    {
        get { return m_subFamilyName; }
    }

    public string FullName
    {
        get { return m_fullName; }
    }

    public FontTableDirectory TableDirectory
    {
        get { return m_tableDirectory; }
        set { m_tableDirectory = value; }
    }

    public string PostScriptName
    {
        get { return m_postScriptName; }
        set { m_postScriptName = value; }
    }

    /// <summary>
    /// Path of the font file when the font comes from a file, otherwise a generated unique name.
    /// </summary>
    public string ResolveName
    {
        // A null GlyphSource yields null; a file-backed source yields its path; any other source
        // yields the id built from the names and style.
        get
        {
            if (GlyphSource == null)
                return null;

            if (GlyphSource is FileSource)
                return ((FileSource)GlyphSource).GetFilePath();

            return GetUniqueFontId();
        }
    }

    public CharacterMap CharMap
    {
        get { return m_charMap; }
        set { m_charMap = value; }
    }

    public FontStyle Style
    {
        get { return m_style; }
        set { m_style = value; }
    }

    public byte[] FontData
    {
        get { return m_fontData; }
        set { m_fontData = value; }
    }

    public bool Bold
    {
        // Tests the Bold flag of the stored style, so it stays true alongside other flags such as
        // Italic.
        get { return ((m_style & FontStyle.Bold) != 0); }
    }

    public bool Italic
    {
        get { return ((m_style & FontStyle.Italic) != 0); }
    }

    public int UnitsPerEm
    {
        get { return m_unitsPerEm; }
        set { m_unitsPerEm = value; }
    }

    public int Ascent
    {
        get { return m_ascent; }
        set { m_ascent = value; }
    }

    public int Descent
    {
        get { return m_descent; }
        set { m_descent = value; }
    }

    public int Height
    {
        // The sum of the two stored values, for example Ascent 800 and Descent 200 give 1000.
        get { return m_ascent + m_descent; }
    }

    public int CapHeight
    {
        get { return m_capHeight; }
        set { m_capHeight = value; }
    }

    public int XHeight
    {
        get { return m_xHeight; }
        set { m_xHeight = value; }
    }

    public int LineGap
    {
        get { return m_lineGap; }
        set { m_lineGap = value; }
    }

    public int NumGlyphs
    {
        get { return m_numGlyphs; }
        set { m_numGlyphs = value; }
    }

    public int AvgWidth
    {
        get { return m_avgWidth; }
        set { m_avgWidth = value; }
    }

    public int MinX
    {
        get { return m_minX; }
        set { m_minX = value; }
    }

    public int MinY
    {
        get { return m_minY; }
        set { m_minY = value; }
    }

    public int MaxX
    {
        get { return m_maxX; }
        set { m_maxX = value; }
    }

    public int MaxY
    {
        get { return m_maxY; }
        set { m_maxY = value; }
    }

    public int StemV
    {
        get { return m_stemV; }
        set { m_stemV = value; }
    }

    public int ItalicAngle
    {
        get { return m_italicAngle; }
        set { m_italicAngle = value; }
    }

    public int Weight
    {
        get { return m_weight; }
        set { m_weight = value; }
    }

    public float PointSize
    {
        get { return m_pointSize; }
        set { m_pointSize = value; }
    }

    internal FontCmapTable Owner
    {
        get { return m_owner; }
        set { m_owner = value; }
    }

    internal bool IsInitialized
    {
        get { return m_isInitialized; }
        set { m_isInitialized = value; }
    }

    internal bool HasTable
    {
        get { return m_hasTable; }
        set { m_hasTable = value; }
    }

    public StreamSource GlyphSource
    {
        get { return m_glyphSource; }
        set { m_glyphSource = value; }
    }

    public bool IsLoaded
    {
        get { return m_isLoaded; }
        set { m_isLoaded = value; }
    }

    internal Hashtable KerningTable
    {
        get { return m_kerningTable; }
        set { m_kerningTable = value; }
    }

    internal bool IsReady
    {
        get { return m_isReady; }
        set { m_isReady = value; }
    }

    internal string UniqueKey
    {
        get
        {
            // Built lazily on first read and cached, so changing FullName, FamilyName or Style
            // afterwards does not change the key.
            if (!Helpers.IsNotNullOrEmpty(m_uniqueKey))
            {
                m_uniqueKey = JoinWithSeparator(new string[] { FullName, FamilyName, InvariantConvert.FormatIntInvariant((int)Style) });
            }
            return m_uniqueKey;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Get width of passed text in font with passed size.
    /// </summary>
    public float MeasureText(string text, float size)
    {
        // Widths are summed in font units and scaled only once at the end; an empty string gives
        // 0.
        int totalWidth = 0;
        foreach (int c in new CodePointEnumerator(text))
        {
            // GetAdvanceWidth dereferences the glyph entry directly, so this relies on the
            // character map returning an entry for every value.
            totalWidth += this.GetAdvanceWidth(c);
        }
        return ScaleWidth((float)totalWidth, size);
    }

    public float MeasureGlyph(int charincode, float size)
    {
        return this.ScaleWidth((float)GetAdvanceWidth(charincode), size);
    }

    private int GetAdvanceWidth(int charincode)
    {
        // Takes the right value of the glyph entry as the advance width, in font units.
        Bounds3 metric = m_charMap.GetGlyph(charincode);
        return metric.GetRight();
    }

    public int GetCharWidth(char charincode)
    {
        return m_charMap.GetGlyph((int)charincode).GetTop();
    }

    /// <summary>
    /// Scales a width in font units to the passed size.
    /// </summary>
    public float ScaleWidth(float width, float size)
    {
        // UnitsPerEm is an int divided by a float, so this is float division; with UnitsPerEm 1000
        // and size 12 the factor is about 83.33, and a width of 500 scales to 6.
        float factor = UnitsPerEm / size;
        // Equivalent to width * size / UnitsPerEm; a size of 0 gives a factor of infinity and thus
        // 0, while UnitsPerEm of 0 gives a factor of 0 and an infinite or NaN result.
        return width / factor;
    }

    public void LoadNames(NameTable3 nameTable)
    {
        m_familyName = nameTable.GetRequiredName(NameString.FamilyName);
        m_subFamilyName = nameTable.GetRequiredName(NameString.SubFamilyName);
        m_fullName = nameTable.GetRequiredName(NameString.FullFontName);
        // The PostScript name goes through LookupName, unlike the three names above, which use
        // GetRequiredName.
        m_postScriptName = nameTable.LookupName(NameString.PostSciptName);
    }

    public string Encode(string line)
    {
        StringBuilder sb = new StringBuilder();
        foreach (int c in new CodePointEnumerator(line))
        {
            // FindGlyph may return null here, unlike GetGlyph in the width methods, which is why
            // the result is checked.
            Bounds3 metric = CharMap.FindGlyph(c);
            // A mapped character is replaced by the left value of its entry; an unmapped one is
            // passed through as its own code.
            int code = metric != null ? metric.GetLeft() : c;
            sb.Append(CodePointUtils.FromCodePoint(code));
        }
        return sb.ToString();
    }

    private string GetUniqueFontId()
    {
        // Bytes 0–3 hold the family name hash, 4–7 the style, 8–11 the full name hash, and 12–15
        // stay zero.
        byte[] buffer = new byte[16];
        // Throws if FamilyName or the full name is null, so LoadNames must have run first.
        Helpers.WriteInt32Bytes(FamilyName.GetHashCode(), buffer, 0);
        Helpers.WriteInt32Bytes((int)Style, buffer, 4);
        Helpers.WriteInt32Bytes(m_fullName.GetHashCode(), buffer, 8);
        // The same names and style within one process produce the same Guid, since the input is
        // only hash codes and the style.
        Guid guid = new Guid(buffer);
        string guidStr = guid.ToString(PdfNamedAction.DecryptString("", 0x12));
        string extension = m_hasTable ? PdfNamedAction.DecryptString("", 0x12) : PdfNamedAction.DecryptString("", 0x12);
        return string.Format(PdfNamedAction.DecryptString("", 0x12), guidStr, extension);
    }

    /// <summary>
    /// Creates the reader that loads the font data.
    /// </summary>
    public LookupBase CreateReader(bool open, bool subset)
    {
        // The open flag takes precedence: when it is set, HasTable and subset are ignored.
        if (open)
            return new DictionaryWriter(this);

        if (!HasTable)
            return new DefaultLookup(this);

        // Subset only reaches this branch, so it matters only for fonts that have a table.
        return new TableLookup(this, subset);
    }

    public LookupBase CreateReader(bool open)
    {
        // Convenience form that never requests subsetting.
        return this.CreateReader(open, false);
    }

    public int GetKerning(int ifont, int jfont)
    {
        // Both characters are resolved to the top value of their glyph entries, and that pair
        // forms the lookup key.
        int firstindex = m_charMap.GetGlyph(ifont).GetTop();
        int secondindex = m_charMap.GetGlyph(jfont).GetTop();
        KerningPair kxyKey = new KerningPair(firstindex, secondindex);
        // A pair absent from the table gives 0 kerning; a null kerning table throws here.
        if (!m_kerningTable.ContainsKey(kxyKey))
            return 0;
        // The stored values are unboxed as int, so the table must hold boxed ints.
        return (int)m_kerningTable[kxyKey];
    }

    public float GetKerningScaled(int ifont, int jfont, float fSize)
    {
        // The raw kerning value is in font units and is scaled like any width, for example -50 at
        // size 10 with 1000 units per em gives -0.5.
        return ScaleWidth((float)GetKerning(ifont, jfont), fSize);
    }

    public float GetAverageWidth(float fSize)
    {
        return ScaleWidth((float)CapHeight, fSize);
    }

    internal static string JoinWithSeparator(string[] line)
    {
        StringBuilder sb = new StringBuilder();
        int index = 0;
        // A separator is appended only between items, so three items give two separators and an
        // empty array gives an empty string.
        while (index < line.Length)
        {
            sb.Append(line[index]);

            if (index < line.Length - 1)
                sb.Append(PdfNamedAction.DecryptString("", 0x6));

            index++;
        }

        return sb.ToString();
    }

    public FontMetrics()
    {
    }

    #endregion

    private int m_ascent;
    private int m_descent;
    /// <summary>
    /// Name of the font.
    /// </summary>
    private string m_familyName;
    /// <summary>
    /// full name of the font.
    /// </summary>
    private string m_fullName;
    /// <summary>
    /// Character map.
    /// </summary>
    private CharacterMap m_charMap;
    /// <summary>
    /// Chooses between the table and default readers in CreateReader.
    /// </summary>
    private bool m_hasTable;
    /// <summary>
    /// Maps character pairs to kerning values in font units, as read by GetKerning.
    /// </summary>
    private Hashtable m_kerningTable;
    /// <summary>
    /// Overwrite name used in PDF Document.
    /// </summary>
    private string m_postScriptName;
    private FontStyle m_style;
    private string m_subFamilyName;
    /// <summary>
    /// Cache for UniqueKey; empty until first requested.
    /// </summary>
    private string m_uniqueKey;
    /// <summary>
    /// The raw font data.
    /// </summary>
    private byte[] m_fontData;
    private FontTableDirectory m_tableDirectory;
    /// <summary>
    /// Divisor for every scaled value, so it must be nonzero before measuring.
    /// </summary>
    private int m_unitsPerEm;
    private int m_capHeight;
    private int m_xHeight;
    private int m_lineGap;
    private int m_numGlyphs;
    private int m_avgWidth;
    private int m_minX;
    private int m_minY;
    private int m_maxX;
    private int m_maxY;
    private int m_stemV;
    private int m_italicAngle;
    private int m_weight;
    private float m_pointSize;
    private FontCmapTable m_owner;
    private bool m_isInitialized;
    private StreamSource m_glyphSource;
    private bool m_isLoaded;
    private bool m_isReady;
}
