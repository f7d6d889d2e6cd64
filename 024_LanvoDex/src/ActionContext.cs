/*
 * Holds the names, metrics, character map and kerning table of one TrueType font, and turns
 * font-unit values into sizes for text layout. The measuring methods look up per-character metrics
 * in the CmapTable4 and scale font units by TypoAscent and the requested size. ReadNames fills the
 * name fields from a NameTable, and BuildUniqueName and GenerateName derive identifiers from those
 * names. CharMap and TypoAscent must be set before any measuring, and KerningPairs before
 * GetKerning. CreateRenderer chooses a renderer class from the subset flag and the caller's
 * options.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;

internal class ActionContext
{
    #region Fields

    private int ascender;

    private int descender;

    private string familyName;

    private string fullName;

    private CmapTable4 charMap;

    private bool isSubset;

    private bool isVertical;

    /// <summary>
    /// Kerning values keyed by an Interval of the two glyph values that GetKerning reads from the
    /// character map.
    /// </summary>
    private Hashtable kerningPairs;

    private string postScriptName;

    private FontStyle style;

    private string subFamilyName;

    /// <summary>
    /// Cache for BuildUniqueName. Once set, it is not rebuilt when the names or Style change.
    /// </summary>
    private string uniqueName;

    private int unitsPerEm;

    private byte[] data;

    private bool isEmbeddable;

    private Os2Table tables;

    private int typoAscent;

    private int capHeight;

    private int xHeight;

    private int stemWidth;

    private int boldWeight;

    private int flags;

    private int leading;

    private int minX;

    private int minY;

    private int maxX;

    private int maxY;

    private int slantAngle;

    private int height;

    private float fontSize;

    private FontStream dataStream;

    private bool isResolved;

    private SerializerBase source;

    private bool isReadOnly;

    private bool isCached;

    private bool isDirty;

    #endregion

    #region Constructors

    public ActionContext()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether the font may be embedded.
    /// </summary>
    internal bool IsEmbeddable
    {
        get
        {
            return isEmbeddable;
        }
        set
        {
            isEmbeddable = value;
        }
    }

    /// <summary>
    /// Gets a family name of the font. (Specified in the Name table of the font)
    /// </summary>
    public string FamilyName
    {
        get
        {
            return familyName;
        }
    }

    /// <summary>
    /// Gets a sub family name of the font. (Specified in the Name table of the font)
    /// </summary>
    public string SubFamilyName
    {
        get
        {
            return subFamilyName;
        }
    }

    /// <summary>
    /// Gets a full name of the typeface. (Specified in the name table of the font)
    /// </summary>
    public string FullName
    {
        get
        {
            return fullName;
        }
    }

    public Os2Table Tables
    {
        get
        {
            return tables;
        }
        set
        {
            tables = value;
        }
    }

    /// <summary>
    /// Gets or sets PostScript Name of the font.
    /// </summary>
    public string PostScriptName
    {
        get
        {
            return postScriptName;
        }
        set
        {
            postScriptName = value;
        }
    }

    /// <summary>
    /// Gets the name of the font.
    /// </summary>
    public string ResolveName
    {
        // Returns null when there is no Source. A NamedFontSource supplies its own name, and any
        // other source gets a name from GenerateName.
        get
        {
            if (Source == null)
            {
                return null;
            }

            NamedFontSource namedSource = Source as NamedFontSource;
            if (namedSource != null)
            {
                return namedSource.GetFontName();
            }

            return GenerateName();
        }
    }

    public CmapTable4 CharMap
    {
        get
        {
            return charMap;
        }
        set
        {
            charMap = value;
        }
    }

    /// <summary>
    /// Gets or sets a font style of the font.
    /// </summary>
    public FontStyle Style
    {
        get
        {
            return style;
        }
        set
        {
            style = value;
        }
    }

    public byte[] Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

    /// <summary>
    /// Gets a value indicating that the font uses bold typeface.
    /// </summary>
    public bool IsBold
    {
        get
        {
            // Tests only the Bold bit, so Bold | Italic also counts as bold.
            return (style & FontStyle.Bold) != 0;
        }
    }

    /// <summary>
    /// Gets a value indicating that the font uses italic typeface.
    /// </summary>
    public bool IsItalic
    {
        get
        {
            return (style & FontStyle.Italic) != 0;
        }
    }

    public int TypoAscent
    {
        get
        {
            return typoAscent;
        }
        set
        {
            typoAscent = value;
        }
    }

    public int Ascender
    {
        get
        {
            return ascender;
        }
        set
        {
            ascender = value;
        }
    }

    public int Descender
    {
        get
        {
            return descender;
        }
        set
        {
            descender = value;
        }
    }

    public int UnitsPerEm
    {
        get
        {
            return unitsPerEm;
        }
        set
        {
            unitsPerEm = value;
        }
    }

    public int LineHeight
    {
        // Plain sum of the two stored font-unit values, with no scaling to a size.
        get
        {
            return ascender + descender;
        }
    }

    public int CapHeight
    {
        get
        {
            return capHeight;
        }
        set
        {
            capHeight = value;
        }
    }

    public int XHeight
    {
        get
        {
            return xHeight;
        }
        set
        {
            xHeight = value;
        }
    }

    public int StemWidth
    {
        get
        {
            return stemWidth;
        }
        set
        {
            stemWidth = value;
        }
    }

    public int BoldWeight
    {
        get
        {
            return boldWeight;
        }
        set
        {
            boldWeight = value;
        }
    }

    public int Flags
    {
        get
        {
            return flags;
        }
        set
        {
            flags = value;
        }
    }

    public int Leading
    {
        get
        {
            return leading;
        }
        set
        {
            leading = value;
        }
    }

    public int MinX
    {
        get
        {
            return minX;
        }
        set
        {
            minX = value;
        }
    }

    public int MinY
    {
        get
        {
            return minY;
        }
        set
        {
            minY = value;
        }
    }

    public int MaxX
    {
        get
        {
            return maxX;
        }
        set
        {
            maxX = value;
        }
    }

    public int MaxY
    {
        get
        {
            return maxY;
        }
        set
        {
            maxY = value;
        }
    }

    public int SlantAngle
    {
        get
        {
            return slantAngle;
        }
        set
        {
            slantAngle = value;
        }
    }

    public int Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }

    public float FontSize
    {
        get
        {
            return fontSize;
        }
        set
        {
            fontSize = value;
        }
    }

    internal FontStream DataStream
    {
        get
        {
            return dataStream;
        }
        set
        {
            dataStream = value;
        }
    }

    internal bool IsResolved
    {
        get
        {
            return isResolved;
        }
        set
        {
            isResolved = value;
        }
    }

    internal bool IsSubset
    {
        get
        {
            return isSubset;
        }
        set
        {
            isSubset = value;
        }
    }

    internal bool IsVertical
    {
        get
        {
            return isVertical;
        }
        set
        {
            isVertical = value;
        }
    }

    public SerializerBase Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return isReadOnly;
        }
        set
        {
            isReadOnly = value;
        }
    }

    public bool IsCached
    {
        get
        {
            return isCached;
        }
        set
        {
            isCached = value;
        }
    }

    internal Hashtable KerningPairs
    {
        get
        {
            return kerningPairs;
        }
        set
        {
            kerningPairs = value;
        }
    }

    internal bool IsDirty
    {
        get
        {
            return isDirty;
        }
        set
        {
            isDirty = value;
        }
    }

    /// <summary>
    /// Gets the string identifier uniquely identifying the font.
    /// </summary>
    internal string BuildUniqueName
    {
        // Built only when the cached value is empty. For example, FullName "A Bold", FamilyName
        // "A" and Style Bold (1) give "A Bold_A_1".
        get
        {
            if (!FontUtils.IsNotEmpty(uniqueName))
            {
                uniqueName = ConcatStrings(new string[] { FullName, FamilyName, NumberFormatter.FormatIntInvariant((int)Style) });
            }

            return uniqueName;
        }
    }

    #endregion

    #region Methods

    #region Metrics

    /// <summary>
    /// Gets the width of the string using the current font and size.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="size">The size.</param>
    /// <returns>A width of the text.</returns>
    public float MeasureText(string text, float size)
    {
        // Advances are summed in font units and scaled once at the end. For example, advances 500
        // and 600 with TypoAscent 1000 at size 12 give 1100 / (1000 / 12) = 13.2.
        int totalWidth = 0;

        // CharSequence yields integer codes, so the loop works on codes rather than on raw chars.
        foreach (int charCode in new CharSequence(text))
        {
            totalWidth += GetAdvance(charCode);
        }

        return ScaleToSize((float)totalWidth, size);
    }

    /// <summary>
    /// Gets the width of the character with the specified size.
    /// </summary>
    /// <param name="charCode">Character code</param>
    /// <param name="size">The size.</param>
    /// <returns>A width of the character.</returns>
    public float MeasureGlyphs(int charCode, float size)
    {
        return ScaleToSize((float)GetAdvance(charCode), size);
    }

    /// <summary>
    /// Gets the advancement of character from CMap.
    /// </summary>
    /// <param name="charCode">The character code.</param>
    /// <returns>The character advancement.</returns>
    private int GetAdvance(int charCode)
    {
        // The Right field of the map's metrics is used as the advance width.
        Margins2 metric = charMap.GetMetrics(charCode);
        return metric.Right;
    }

    public int GetGlyphWidth(int charCode)
    {
        // Returns the Top field, which is also the value GetKerning uses as a key. It is not the
        // advance that GetAdvance reads.
        return charMap.GetMetrics(charCode).Top;
    }

    public float ScaleToSize(float value, float size)
    {
        // Equivalent to value * size / TypoAscent. TypoAscent is an int, but dividing by the float
        // size keeps the division in floating point, so a zero TypoAscent gives infinity or NaN
        // instead of throwing.
        float scale = TypoAscent / size;
        return value / scale;
    }

    public int GetKerning(int firstCode, int secondCode)
    {
        // Both codes are mapped to the map's Top values first, because the kerning table is keyed
        // by those values and not by character codes.
        int first = charMap.GetMetrics(firstCode).Top;
        int second = charMap.GetMetrics(secondCode).Top;
        Interval key = new Interval(first, second);
        // A pair that is missing from the table has no kerning and yields 0.
        if (!kerningPairs.ContainsKey(key))
        {
            return 0;
        }

        return (int)kerningPairs[key];
    }

    public float MeasureKerned(int firstCode, int secondCode, float size)
    {
        return ScaleToSize((float)GetKerning(firstCode, secondCode), size);
    }

    public float MeasureCapHeight(float size)
    {
        return ScaleToSize((float)CapHeight, size);
    }

    #endregion

    #region Names

    public void ReadNames(NameTable names)
    {
        // The family name is read with GetName, while the sub-family and full names use
        // GetUnicodeName.
        familyName = names.GetName(NameString.FamilyName);
        subFamilyName = names.GetUnicodeName(NameString.SubFamilyName);
        fullName = names.GetUnicodeName(NameString.FullFontName);

        // When the family name is empty but a full name exists, the full name is written back into
        // the table under language ID 1033 and used as the family name. Name lookups made later
        // then find a family name too.
        if (string.IsNullOrEmpty(familyName) && !string.IsNullOrEmpty(fullName))
        {
            names.SetName(NameString.FamilyName, 1033, fullName);
            familyName = fullName;
        }

        // The PostScript name is read after the fallback step, using the same non-Unicode getter
        // as the family name.
        postScriptName = names.GetName(NameString.PostSciptName);
    }

    private string GenerateName()
    {
        // The 16 bytes hold the family name hash in bytes 0–3, Style in 4–7 and the full name hash
        // in 8–11. Bytes 12–15 stay zero. Both names must be non-null, or GetHashCode throws.
        byte[] bytes = new byte[16];
        FontUtils.WriteInt32(FamilyName.GetHashCode(), bytes, 0);
        FontUtils.WriteInt32((int)Style, bytes, 4);
        FontUtils.WriteInt32(fullName.GetHashCode(), bytes, 8);
        Guid id = new Guid(bytes);
        string idText = id.ToString(PdfNamedAction.DecodeString("", 16));

        string suffix;
        // The suffix depends only on whether the font is a subset, so subset and full versions of
        // the same font get different names.
        if (isSubset)
        {
            suffix = PdfNamedAction.DecodeString("", 16);
        }
        else
        {
            suffix = PdfNamedAction.DecodeString("", 16);
        }

        return string.Format(PdfNamedAction.DecodeString("", 16), idText, suffix);
    }

    /// <summary>
    /// Joins the parts with "_" between them and none at the end, so ["a", "b", "c"] becomes
    /// "a_b_c". An empty array gives an empty string.
    /// </summary>
    internal static string ConcatStrings(string[] parts)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < parts.Length; i++)
        {
            builder.Append(parts[i]);
            if (i < parts.Length - 1)
            {
                builder.Append("_");
            }
        }

        return builder.ToString();
    }

    #endregion

    #region Encoding

    public string ToHexString(string text)
    {
        StringBuilder builder = new StringBuilder();

        foreach (int charCode in new CharSequence(text))
        {
            // FindMetrics can return null. In that case the raw character code is written in place
            // of the map's Left value.
            Margins2 metric = CharMap.FindMetrics(charCode);
            int glyph = metric != null ? metric.Left : charCode;
            builder.Append(CharCodec.ToHex(glyph));
        }

        return builder.ToString();
    }

    /// <summary>
    /// Returns false only for a code above 256 that has no entry in the map. Codes up to and
    /// including 256 pass even when unmapped, and empty text returns true.
    /// </summary>
    internal bool IsLatin1(string text)
    {
        foreach (int charCode in new CharSequence(text))
        {
            Margins2 metric = CharMap.FindMetrics(charCode);
            if (charCode > 256 && metric == null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns how many chars were consumed: 0 on failure (with codePoint set to uint.MaxValue), 1
    /// for a char outside the surrogate range and 2 for a valid pair.
    /// </summary>
    public static int TryDecodeSurrogate(char[] chars, int index, out uint codePoint)
    {
        if (index < 0 || index >= chars.Length)
        {
            codePoint = uint.MaxValue;
            return 0;
        }

        ushort high = chars[index];
        if (high < 0xD800 || high > 0xDFFF)
        {
            codePoint = high;
            return 1;
        }

        // A leading low surrogate (DC00–DFFF) is rejected, as is a high surrogate that ends the
        // array.
        if (high >= 0xDC00 || index + 2 > chars.Length)
        {
            codePoint = uint.MaxValue;
            return 0;
        }

        ushort low = chars[index + 1];
        if (low < 0xDC00 || low > 0xDFFF)
        {
            codePoint = uint.MaxValue;
            return 0;
        }

        // Adding 64 before the 10-bit shift adds 0x10000. For example, D83D DE00 gives ((61 + 64)
        // << 10) + 512 = 0x1F600.
        codePoint = (low & 1023u) + (((high & 1023u) + 64u) << 10);
        return 2;
    }

    #endregion

    #region Renderers

    /// <summary>
    /// useBase takes priority over the subset flag. The option argument only reaches SubsetRenderer
    /// and is ignored otherwise.
    /// </summary>
    public FontRenderer CreateRenderer(bool useBase, bool option)
    {
        if (useBase)
        {
            return new PdfActionBase(this);
        }

        if (!IsSubset)
        {
            return new BinaryStateSerializer(this);
        }

        return new SubsetRenderer(this, option);
    }

    /// <summary>
    /// Same as calling the two-argument overload with option set to false.
    /// </summary>
    public FontRenderer CreateRenderer(bool useBase)
    {
        return CreateRenderer(useBase, false);
    }

    #endregion

    #endregion
}
