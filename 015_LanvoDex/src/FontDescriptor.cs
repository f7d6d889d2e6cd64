/*
 * Holds the names, metrics, style, raw bytes and lookup tables of one loaded font, and turns text
 * into scaled widths, kerning values and glyph-mapped strings. Most members are plain getters and
 * setters that a loader fills in; LoadNames pulls the name strings from a name table. Width and
 * kerning methods look up each code in the HandlerRegistry set through SetFontTable, then divide
 * by Size() through ScaleWidth, so the table and a nonzero size must be set before measuring. Key
 * and DisplayName build identifiers from the names and style, and CreateRenderer picks a writer
 * based on the embedded flag.
 */
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class FontDescriptor
{
    private string familyName;

    private string subFamilyName;

    private string fullName;

    private string postScriptName;

    /// <summary>
    /// Cached result of Key(); built on the first call when empty and reused afterwards.
    /// </summary>
    private string key;

    private FontHeader charMap;

    private HandlerRegistry fontTable;

    private FontStyle style;

    private byte[] data;

    /// <summary>
    /// Divisor in ScaleWidth that converts table units into point-size units.
    /// </summary>
    private int size;

    private int ascent;

    private int descent;

    private int leading;

    private int maxWidth;

    private int minWidth;

    private int capHeight;

    private int xHeight;

    private int stemWidth;

    private int italicAngle;

    private int flags;

    private int weight;

    private int embedding;

    private int underline;

    private int spacing;

    private float scale;

    private CMapSubtable glyphs;

    private bool isFixedPitch;

    private StreamSource owner;

    private bool isReadOnly;

    private bool isEmbedded;

    /// <summary>
    /// Maps an IntPair2 of two table values to a boxed int, read by GetKerning.
    /// </summary>
    private Hashtable kerningPairs;

    private bool isBoldFlag;

    public string FamilyName()
    {
        return familyName;
    }

    public string SubFamilyName()
    {
        return subFamilyName;
    }

    public string FullName()
    {
        return fullName;
    }

    public FontHeader CharMap()
    {
        return charMap;
    }

    public void SetCharMap(FontHeader A_0)
    {
        charMap = A_0;
    }

    public string PostScriptName()
    {
        return postScriptName;
    }

    public void SetPostScriptName(string A_0)
    {
        postScriptName = A_0;
    }

    /// <summary>
    /// Returns null when there is no owner, the file path when the owner is a FileResource, and a
    /// name generated from the family, style and full name otherwise.
    /// </summary>
    public string DisplayName()
    {
        if (Owner() == null)
        {
            return null;
        }
        if (Owner() is FileResource)
        {
            return ((FileResource)Owner()).Path();
        }
        return CreateUniqueName();
    }

    public HandlerRegistry FontTable()
    {
        return fontTable;
    }

    public void SetFontTable(HandlerRegistry A_0)
    {
        fontTable = A_0;
    }

    public FontStyle Style()
    {
        return style;
    }

    public void SetStyle(FontStyle A_0)
    {
        style = A_0;
    }

    public byte[] Data()
    {
        return data;
    }

    public void SetData(byte[] A_0)
    {
        data = A_0;
    }

    public bool IsBold()
    {
        return (style & FontStyle.Bold) != 0;
    }

    public bool IsItalic()
    {
        return (style & FontStyle.Italic) != 0;
    }

    public int Size()
    {
        return size;
    }

    public void SetSize(int A_0)
    {
        size = A_0;
    }

    public int Ascent()
    {
        return ascent;
    }

    public void SetAscent(int A_0)
    {
        ascent = A_0;
    }

    public int Descent()
    {
        return descent;
    }

    public void SetDescent(int A_0)
    {
        descent = A_0;
    }

    /// <summary>
    /// Adds descent to ascent as stored, with no sign change.
    /// </summary>
    public int Height()
    {
        return ascent + descent;
    }

    public int Leading()
    {
        return leading;
    }

    public void SetLeading(int A_0)
    {
        leading = A_0;
    }

    public int MaxWidth()
    {
        return maxWidth;
    }

    public void SetMaxWidth(int A_0)
    {
        maxWidth = A_0;
    }

    public int MinWidth()
    {
        return minWidth;
    }

    public void SetMinWidth(int A_0)
    {
        minWidth = A_0;
    }

    public int CapHeight()
    {
        return capHeight;
    }

    public void SetCapHeight(int A_0)
    {
        capHeight = A_0;
    }

    public int XHeight()
    {
        return xHeight;
    }

    public void SetXHeight(int A_0)
    {
        xHeight = A_0;
    }

    public int StemWidth()
    {
        return stemWidth;
    }

    public void SetStemWidth(int A_0)
    {
        stemWidth = A_0;
    }

    public int ItalicAngle()
    {
        return italicAngle;
    }

    public void SetItalicAngle(int A_0)
    {
        italicAngle = A_0;
    }

    public int Flags()
    {
        return flags;
    }

    public void SetFlags(int A_0)
    {
        flags = A_0;
    }

    public int Weight()
    {
        return weight;
    }

    public void SetWeight(int A_0)
    {
        weight = A_0;
    }

    public int Embedding()
    {
        return embedding;
    }

    public void SetEmbedding(int A_0)
    {
        embedding = A_0;
    }

    public int Underline()
    {
        return underline;
    }

    public void SetUnderline(int A_0)
    {
        underline = A_0;
    }

    public int Spacing()
    {
        return spacing;
    }

    public void SetSpacing(int A_0)
    {
        spacing = A_0;
    }

    public float Scale()
    {
        return scale;
    }

    public void SetScale(float A_0)
    {
        scale = A_0;
    }

    internal CMapSubtable Glyphs()
    {
        return glyphs;
    }

    internal void SetGlyphs(CMapSubtable A_0)
    {
        glyphs = A_0;
    }

    internal bool IsFixedPitch()
    {
        return isFixedPitch;
    }

    internal void SetIsFixedPitch(bool A_0)
    {
        isFixedPitch = A_0;
    }

    internal bool IsEmbedded()
    {
        return isEmbedded;
    }

    internal void SetIsEmbedded(bool A_0)
    {
        isEmbedded = A_0;
    }

    public StreamSource Owner()
    {
        return owner;
    }

    public void SetOwner(StreamSource A_0)
    {
        owner = A_0;
    }

    public bool IsReadOnly()
    {
        return isReadOnly;
    }

    public void SetIsReadOnly(bool A_0)
    {
        isReadOnly = A_0;
    }

    internal Hashtable KerningPairs()
    {
        return kerningPairs;
    }

    internal void SetKerningPairs(Hashtable A_0)
    {
        kerningPairs = A_0;
    }

    internal bool IsBoldFlag()
    {
        return isBoldFlag;
    }

    internal void SetIsBoldFlag(bool A_0)
    {
        isBoldFlag = A_0;
    }

    /// <summary>
    /// The key has the form full name, family name and numeric style joined by underscores; for
    /// example "Arial", "Arial" and Bold (1) give "Arial_Arial_1". Because it is cached, name or
    /// style changes after the first call are not reflected.
    /// </summary>
    public string Key()
    {
        if (!DataUtilities.IsNonEmpty(key))
        {
            key = JoinWithSeparator(new string[3] { FullName(), FamilyName(), InvariantConvert.IntToInvariantString((int)Style()) });
        }
        return key;
    }

    /// <summary>
    /// Sums the raw advances of every code the enumerator yields and scales the total once, rather
    /// than scaling each character.
    /// </summary>
    public float MeasureString(string A_0, float A_1)
    {
        int num = 0;
        foreach (int item in new TextCodeEnumerator(A_0))
        {
            num += GetAdvance(item);
        }
        return ScaleWidth((float)num, A_1);
    }

    public float MeasureChar(int A_0, float A_1)
    {
        return ScaleWidth((float)GetAdvance(A_0), A_1);
    }

    private int GetAdvance(int A_0)
    {
        // Falls back to the registry's default entry when the code has no entry of its own.
        return fontTable.GetOrDefault(A_0).Right();
    }

    public int GetGlyphWidth(int A_0)
    {
        return fontTable.GetOrDefault(A_0).Top();
    }

    /// <summary>
    /// Divides the width by Size() divided by the point size; with Size 1000 and point size 12, a
    /// width of 500 becomes 500 / (1000 / 12) = 6. A Size of 0 makes the divisor 0 and the result
    /// infinite or NaN.
    /// </summary>
    public float ScaleWidth(float A_0, float A_1)
    {
        return A_0 / (Size() / A_1);
    }

    /// <summary>
    /// The family name is read in localized form, but the subfamily and full names are read
    /// directly.
    /// </summary>
    public void LoadNames(NameTable2 A_0)
    {
        familyName = A_0.GetLocalizedName(NameString.FamilyName);
        subFamilyName = A_0.GetName(NameString.SubFamilyName);
        fullName = A_0.GetName(NameString.FullFontName);
        // When the family name is missing, the full name is used instead and also written back
        // into the name table under language id 1033, so later reads of the table agree with this
        // field.
        if (string.IsNullOrEmpty(familyName) && !string.IsNullOrEmpty(fullName))
        {
            A_0.SetName(NameString.FamilyName, 1033, fullName);
            familyName = fullName;
        }
        postScriptName = A_0.GetLocalizedName(NameString.PostSciptName);
    }

    /// <summary>
    /// Replaces each code with the Left() value of its table entry, and keeps codes that have no
    /// entry unchanged.
    /// </summary>
    public string EncodeText(string A_0)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (int item in new TextCodeEnumerator(A_0))
        {
            Spacing2 spacing2 = FontTable().Item(item);
            int num2 = ((spacing2 == null) ? item : spacing2.Left());
            stringBuilder.Append(CodePoints.FromCodePoint(num2));
        }
        return stringBuilder.ToString();
    }

    internal bool IsValidText(string A_0)
    {
        foreach (int item in A_0)
        {
            if (item > 256)
            {
                return true;
            }
            // A code at or below 256 with no table entry makes the whole text invalid.
            Spacing2 spacing2 = FontTable().Item(item);
            if (spacing2 == null)
            {
                return false;
            }
        }
        return true;
    }

    private string CreateUniqueName()
    {
        byte[] array = new byte[16];
        DataUtilities.WriteInt32(FamilyName().GetHashCode(), array, 0);
        DataUtilities.WriteInt32((int)Style(), array, 4);
        DataUtilities.WriteInt32(fullName.GetHashCode(), array, 8);
        string text = new Guid(array).ToString("internal");
        string text2 = ((!isEmbedded) ? null : "_");
        return string.Format("{0}{1}", text, text2);
    }

    /// <summary>
    /// The first flag selects ObjectTableWriter and passes the second flag to it; otherwise
    /// embedded fonts get ResourceWriter3 and all others get CachedResolver.
    /// </summary>
    public ResolverBase CreateRenderer(bool A_0, bool A_1)
    {
        if (A_0)
        {
            return new ObjectTableWriter(this, A_1);
        }
        if (IsEmbedded())
        {
            return new ResourceWriter3(this);
        }
        return new CachedResolver(this);
    }

    public ResolverBase CreateRendererFor(bool A_0)
    {
        return CreateRenderer(A_0, false);
    }

    /// <summary>
    /// The pair key is built from the Top() values of both codes' entries, not from the codes
    /// themselves, and pairs that are not present give 0.
    /// </summary>
    public int GetKerning(int A_0, int A_1)
    {
        int key = fontTable.GetOrDefault(A_0).Top();
        int key2 = fontTable.GetOrDefault(A_1).Top();
        IntPair2 key3 = new IntPair2(key, key2);
        if (!kerningPairs.ContainsKey(key3))
        {
            return 0;
        }
        return (int)kerningPairs[key3];
    }

    public float GetKerningScaled(int A_0, int A_1, float A_2)
    {
        return ScaleWidth((float)GetKerning(A_0, A_1), A_2);
    }

    /// <summary>
    /// Applies the same scaling as the width methods to the leading value.
    /// </summary>
    public float MeasureWidth(float A_0)
    {
        return ScaleWidth((float)Leading(), A_0);
    }

    /// <summary>
    /// Puts an underscore only between items, so {"a","b","c"} gives "a_b_c", one item gives no
    /// separator, and an empty array gives "".
    /// </summary>
    internal static string JoinWithSeparator(string[] A_0)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < A_0.Length; i++)
        {
            stringBuilder.Append(A_0[i]);
            if (i < A_0.Length - 1)
            {
                stringBuilder.Append("_");
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Returns how many chars were used (0, 1 or 2) and outputs the code point, or uint.MaxValue on
    /// failure, for an out-of-range index, a lone low surrogate, a high surrogate at the end, or a
    /// high surrogate followed by a char that is not a low surrogate.
    /// </summary>
    public static int DecodeSurrogatePair(char[] A_0, int A_1, out uint A_2)
    {
        if (A_1 < 0 || A_1 >= A_0.Length)
        {
            A_2 = uint.MaxValue;
            return 0;
        }
        ushort num2 = A_0[A_1];
        // Values outside 0xD800–0xDFFF are not surrogates and are their own code point.
        if (num2 < 55296 || num2 > 57343)
        {
            A_2 = num2;
            return 1;
        }
        // 0xDC00 and above is a low surrogate, which cannot start a pair.
        if (num2 >= 56320)
        {
            A_2 = uint.MaxValue;
            return 0;
        }
        if (A_1 + 2 > A_0.Length)
        {
            A_2 = uint.MaxValue;
            return 0;
        }
        ushort num = A_0[A_1 + 1];
        if (num < 56320 || num > 57343)
        {
            A_2 = uint.MaxValue;
            return 0;
        }
        // Combines the low 10 bits of each half; adding 64 to the high bits adds the 0x10000
        // offset after the shift. For example, 0xD83D and 0xDE00 give 0x200 + ((0x3D + 64) << 10)
        // = 0x1F600.
        A_2 = ((uint)num & 0x3FFu) + ((((uint)num2 & 0x3FFu) + 64u) << 10);
        return 2;
    }
}
